using System;

using UnityEngine;
using TORRALIN.Data;
using TORRALIN.Model;
using TORRALIN.Unity;

namespace TORRALIN.Unity
{	
	/// <summary>
	/// Keyboard for the photo task; the taken picture is shown on the PhotoButton object.
	/// </summary>
	public class KeyboardPhoto : TORRALIN.Unity.Keyboard
	{
        private void Start ()
        {
            Initialize();

            // The resource marks line breaks with "//", turned into newlines here for the
            // instructions text.
            Texts["Instructions"].text = Manager.GetResource(ParentWidgetNode, "Instructions").Value.Replace("//", "\n");

            // Register update photo
            ParentWidget.SelectedStateChanged += UpdatePhoto;

            // Register for selection
            ParentWidget.SelectedStateChanged += OnWidgetSelected;
        }

        private void OnWidgetSelected(WidgetBehaviour widget)
        {
            // Error if the widget is selected and the text is not empty
            if (widget.Selected && !TextNode.IsEmpty)
                MetricsManager.AddError(MetricsManager.TaskId.UC1C);
        }
        
		/// <summary>
		/// Runs on every change of selection, both on and off. It only acts once
		/// CameraImage.FinalImage exists and expects an object named PhotoButton in the scene.
		/// </summary>
		private void UpdatePhoto(WidgetBehaviour widget)
		{
			if (CameraImage.FinalImage != null)
			{
				GameObject button = GameObject.Find("PhotoButton");
				button.renderer.material.SetTexture("_Texture2", CameraImage.FinalImage);
				// Shows 90% of the image width, starting from the left edge.
				button.renderer.material.SetTextureScale("_Texture2", new Vector2(0.9f,1.0f) );
                button.renderer.material.SetTextureOffset("_Texture2", new Vector2(0,0) );
			}
		}

        private void LateUpdate()
        {
            // Measure the time on this keyboard if currently selected
            if (ParentWidget.Selected)
                MetricsManager.AddTime(MetricsManager.TaskId.UC1C, Time.deltaTime);
        }

        /// <summary>
        /// Keys are told apart by object name here, not by their values.
        /// </summary>
        public override void KeyPressed(Key key)
        {
            // Handle behaviour depending on the key name
            switch (key.name)
            {
                case "Key_OK":
                    // Exit interface
                    ParentWidget.Selected = false;
                    break;

                // Pressing the photo button marks the task as done and sets the global
                // PhotoModeActive resource, which other code reads.
                case "PhotoButton":
                    // Update text
                    TextNode.Update(Manager.GetResource(ParentWidgetNode, "Obtained").Value);

                    // Switch photo behaviour
					Manager.GetResource(null, "PhotoModeActive").Update("True");
					break;
            }
        }
    }
}
