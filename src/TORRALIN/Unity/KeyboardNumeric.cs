using System.Collections.Generic;

using UnityEngine;
using TORRALIN.Data;

namespace TORRALIN.Unity
{	
	/// <summary>
	/// Keyboard that builds a number by appending each key's text, with backspace and OK keys.
	/// </summary>
	public class KeyboardNumeric : TORRALIN.Unity.Keyboard
	{
        private void Start()
        {
            Initialize();
        }

        private void LateUpdate()
        {
            // Measure the time on this keyboard if currently selected
            if (ParentWidget.Selected)
                MetricsManager.AddTime(MetricsManager.TaskId.UC1A, Time.deltaTime);
        }

        /// <summary>
        /// Only the value at the key's current index is used, so a key whose current index holds
        /// null is ignored.
        /// </summary>
        public override void KeyPressed(Key key)
        {
            // Ignore keys misconfigured
            if (key.Values == null || key.Values[key.CurrentIndex] == null)
                return;
            
            // Get text value
            string finalValue = TextNode.Value;

            // Compose key name depending on the pressed key
            string value = key.Values[key.CurrentIndex];
            switch (value)
            {
                case "OK":
                    // Unselect keyboard
                    ParentWidget.Selected = false;
                    break;

                // Every backspace counts as an error for the usability metrics, even when the text
                // is already empty and nothing is removed.
                case "<--":
                    // Remove last char
                    if (finalValue.Length > 0)
                        finalValue = finalValue.Remove(finalValue.Length - 1);
                    
                    // Error
                    MetricsManager.AddError(MetricsManager.TaskId.UC1A);
                    break;

                default:
                    // Add to the value being edited
                    finalValue += value;
                    break;
            }

            // Update keyboard text
            TextNode.Update(finalValue);
        }
    }
}
