using System;
using System.Collections.Generic;

using UnityEngine;
using TORRALIN.Data;
using Color = UnityEngine.Color;

namespace TORRALIN.Unity
{
    /// <summary>
    /// Keyboard with nine toggle keys, one per option; the chosen options are joined into a single
    /// text and stored as the user's interests.
    /// </summary>
    public class KeyboardMultipleSelection : TORRALIN.Unity.Keyboard
    {
        private List<string> Options;
        private bool[] Values;

        private void Start()
        {
            Initialize();

            // Options come from a comma-separated resource with empty entries dropped, so ",a,,b"
            // yields two options. At least nine must remain or the loop below throws.
            Options = new List<string>(Manager.GetResource(ParentWidgetNode, "Options").Value.Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries));
            // Key i shows option i; KeyPressed later maps a pressed value back through
            // Options.IndexOf, so option texts must be unique.
            for (int i = 0; i < 9; i++)
            {
                Keys[i].Values[0] = Options[i];
                Keys[i].ChangeIndex(0, true);
            }

            // All values unchecked initially
            Values = new bool[9];
            for (int i = 0; i < 9; i++)
                Values[i] = false;

            // Register for selection
            ParentWidget.SelectedStateChanged += OnWidgetSelected;
        }

        /// <summary>
        /// Reopening the keyboard after a value was already chosen counts as an error for the
        /// usability metrics.
        /// </summary>
        private void OnWidgetSelected(WidgetBehaviour widget)
        {
            // Error if the widget is selected and the text is not empty
            if (widget.Selected && !TextNode.IsEmpty)
                MetricsManager.AddError(MetricsManager.TaskId.UC1B);
        }

        /// <summary>
        /// While selected, toggled keys are drawn at twice the frame's color; the colors are
        /// refreshed every frame rather than on each press.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            // Reflect the values chosen
            if (!ParentWidget.Selected)
                return;
            Color color = Keys[0].transform.parent.renderer.material.color;
            for (int i = 0; i < 9; i++)
                Keys[i].renderer.material.color = (Values[i] ? color * 2f : color);
        }

        private void LateUpdate()
        {
            // Measure the time on this keyboard if currently selected
            if (ParentWidget.Selected)
                MetricsManager.AddTime(MetricsManager.TaskId.UC1B, Time.deltaTime);
        }

        public override void KeyPressed(Key key)
        {
            // Ignore keys misconfigured
            if (key.Values == null || key.Values[key.CurrentIndex] == null)
                return;
            
            // Get key value
            string value = key.Values[key.CurrentIndex];

            // Proceed depending on the key
            switch (value)
            {
                case "OK":
                    // Unselect keyboard
                    ParentWidget.Selected = false;
                    break;

                default:
                    // Update values
                    int index = Options.IndexOf(value);
                    Values[index] = !Values[index];
                    break;
            }

            // Generate chosen value
            string finalValue = "";
            // Chosen options are joined in key order with " y ", e.g. "cine y deporte", and stored
            // as the interests. Text over 20 characters is shown as the ComplexValue resource.
            for (int i = 0; i < 9; i++)
            {
                if (Values[i])
                {
                    if (finalValue.Length > 0)
                        finalValue += " y ";
                    finalValue += Options[i];
                }
            }
            string interests = finalValue;

            // Limit chosen values display
            if (finalValue.Length > 20)
                finalValue = Manager.GetResource(ParentWidgetNode, "ComplexValue").Value;

            // Add default if no values
            if (finalValue == "")
                finalValue = Manager.GetResource(ParentWidgetNode, "DefaultValue").Value;

            // Update keyboard text
            TextNode.Update(finalValue);

            // Generate interests
            TORRALIN.Model.Root.Instance.Users[0].Personas[0].Interests.Update(interests);
        }
    }
}
