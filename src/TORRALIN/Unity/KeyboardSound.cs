/*
 * Runs a record-then-play flow for a short clip stored under "Salute": Key_Record records for
 * SoundLength seconds, and after that delay SoundReady offers playback on Key_Play and marks the
 * widget text as obtained. Both keys step through indices 0 to 2 together, and each press is
 * ignored unless its key sits at the index that accepts it.
 */
using System;

using UnityEngine;
using TORRALIN.Data;
using TORRALIN.Model;

namespace TORRALIN.Unity
{	
	public class KeyboardSound : TORRALIN.Unity.Keyboard
	{
        /// <summary>
        /// Seconds of recording, and also the delay before SoundReady after a record or a play.
        /// </summary>
        private int SoundLength = 3;
        private Key KeyRecord;
        private Key KeyPlay;
        
        private void Start ()
        {
            Initialize();

            // Set instructions text
            Texts["Instructions"].text = Manager.GetResource(ParentWidgetNode, "Instructions");

			// Set texts
			string[] tempTexts = Manager.GetResource(ParentWidgetNode, "Texts").Value.Split(new string[]{","}, StringSplitOptions.RemoveEmptyEntries);
			foreach (Key k in Keys)
			{
				switch (k.name)
				{
					case "Key_Record":
						KeyRecord = k;
						// Index 0 is the idle record label, 1 the recording label; index 2 is
						// null, used while playing.
						k.Values = new string[]{tempTexts[0], tempTexts[1], null};
						k.ChangeIndex(0, true);
						break;

					case "Key_Play":
						KeyPlay = k;
						// Index 0 is null while nothing is recorded, 1 offers playback, 2 is used
						// while playing; the key starts shrunk to near zero scale.
						k.Values = new string[]{null, tempTexts[2], tempTexts[3]};
                        k.transform.localScale = Vector3.one * 0.001f;
						break;
				}
			}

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
        /// Returns the keys to record idle and play ready, so the clip can be replayed or recorded
        /// again.
        /// </summary>
        private void SoundReady()
        {
            KeyRecord.ChangeIndex(0);
            KeyPlay.ChangeIndex(1);

            // Update text to indicate task completion
            TextNode.Update(Manager.GetResource(ParentWidgetNode, "Obtained"));
        }

        private void LateUpdate()
        {
            // Measure the time on this keyboard if currently selected
            if (ParentWidget.Selected)
                MetricsManager.AddTime(MetricsManager.TaskId.UC1C, Time.deltaTime);
        }

        public override void KeyPressed(Key key)
        {
            switch (key.name)
            {
                case "Key_OK":
                    ParentWidget.Selected = false;
                    break;

                case "Key_Record":
                    // Record
                    if (key.CurrentIndex != 0)
                        return;
                    
                    InputManager.RecordSound("Salute", SoundLength);

                    // Update UI
                    KeyRecord.ChangeIndex(1);
                    KeyPlay.ChangeIndex(0);
                    Manager.Invoke(SoundLength, SoundReady);
                    break;

                case "Key_Play":
                    // Play sound
                    if (key.CurrentIndex != 1)
                        return;
                    
                    OutputManager.PlaySound("Salute", transform.position, 1.0f);

                    KeyRecord.ChangeIndex(2);
                    KeyPlay.ChangeIndex(2);
                    Manager.Invoke(SoundLength, SoundReady);
                    break;
            }
        }
	}
}
