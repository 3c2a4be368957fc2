/*
 * Presents a comma-separated option list three per page on the keys Key_11, Key_21 and Key_31,
 * lets the user page through it, and on a pick sets the widget text to the option and the
 * persona's gender to its index. Start builds each option key's values indexed by page; KeyPressed
 * moves and wraps CurrentPage, then re-syncs those keys and the PageNumber key to it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using TORRALIN.Data;

namespace TORRALIN.Unity
{	
	public class KeyboardSingleOption : TORRALIN.Unity.Keyboard
	{
        private List<string> Options;
        private int TotalPages;
        private int CurrentPage;
        /// <summary>
        /// Column of the last pick, 0 to 2, combined with CurrentPage into the option index.
        /// </summary>
        private int CurrentIndex;

        private void Start()
        {
            Initialize();

            // Calculate pages
            Options = new List<string>(Manager.GetResource(ParentWidgetNode, "Options").Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
            // Pages rounded up: 7 options give (7 + 2) / 3 = 3.
            TotalPages = (Options.Count + 2) / 3;
            CurrentPage = 0;
            // optionsPages[i][j] holds Options[j * 3 + i]; with 7 options Key_21 and Key_31 get
            // null on page 2, and KeyPressed ignores a key whose current value is null.
            string[][] optionsPages = new string[3][];
            for (int i = 0; i < 3; i++)
            {
                optionsPages[i] = new string[TotalPages];
                for (int j = 0; j < TotalPages; j++)
                {
                    int index = j * 3 + i;
                    if (index < Options.Count)
                        optionsPages[i][j] = Options[index];
                }
            }
            // Labels such as "1/3", read by PageNumber at the same index as the option keys.
            string[] pageNumbers = new string[TotalPages];
            for (int i = 0; i < TotalPages; i++)
                pageNumbers[i] = string.Format("{0}/{1}", i + 1, TotalPages);

            // Set page values
            foreach (Key key in Keys)
            {
                switch (key.name)
                {
                    case "Key_11":
                        key.Values = optionsPages[0];
                        key.ChangeIndex(0, true);
                        break;

                    case "Key_21":
                        key.Values = optionsPages[1];
                        key.ChangeIndex(0, true);
                        break;

                    case "Key_31":
                        key.Values = optionsPages[2];
                        key.ChangeIndex(0, true);
                        break;

                    case "Key_12":
                        key.ChangeIndex(0, true);
                        break;

                    case "Key_22":
                        key.ChangeIndex(0, true);
                        break;

                    case "PageNumber":
                        key.Values = pageNumbers;
                        key.ChangeIndex(0, true);
                        break;
                }
            }

            // Register for selection
            ParentWidget.SelectedStateChanged += OnWidgetSelected;
        }

        /// <summary>
        /// Counts a UC1B error when the keyboard is selected again with its text already set.
        /// </summary>
        private void OnWidgetSelected(WidgetBehaviour widget)
        {
            // Error if the widget is selected and the text is not empty
            if (widget.Selected && !TextNode.IsEmpty)
                MetricsManager.AddError(MetricsManager.TaskId.UC1B);
        }

        /// <summary>
        /// Adds each frame's time to UC1B while selected.
        /// </summary>
        private void LateUpdate()
        {
            // Measure the time on this keyboard if currently selected
            if (ParentWidget.Selected)
                MetricsManager.AddTime(MetricsManager.TaskId.UC1B, Time.deltaTime);
        }

        public override void KeyPressed(Key key)
        {
            // Ignore incorrectly configured keys
            if (key.Values == null || key.Values[key.CurrentIndex] == null)
                return;

            // Handle behaviour depending on the key name
            switch (key.name)
            {
                // Closes without picking and returns before the page wrap and the gender update.
                case "Key_01":
                    // Unselect keyboard
                    ParentWidget.Selected = false;
                    return;

                case "Key_11":
                    CurrentIndex = 0;
                    // Values is indexed by page, so this shows the option at CurrentPage * 3 +
                    // column; that index is stored as gender below, e.g. page 1 with Key_21 gives
                    // 1 * 3 + 1 = 4.
                    TextNode.Update(key.Values[CurrentPage]);
                    ParentWidget.Selected = false;
                    break;

                case "Key_21":
                    CurrentIndex = 1;
                    TextNode.Update(key.Values[CurrentPage]);
                    ParentWidget.Selected = false;
                    break;

                case "Key_31":
                    CurrentIndex = 2;
                    TextNode.Update(key.Values[CurrentPage]);
                    ParentWidget.Selected = false;
                    break;

                // Paging may leave CurrentPage at -1 or at TotalPages; the wrap below moves it to
                // the last or the first page.
                case "Key_12":
                    // Change page
                    CurrentPage--;
                    break;

                case "Key_32":
                    // Change page
                    CurrentPage++;
                    break;
            }

            // Assign keyboard pages
            if (CurrentPage < 0)
                CurrentPage = TotalPages - 1;
            else if (CurrentPage >= TotalPages)
                CurrentPage = 0;
            // Runs after every accepted press except Key_01, picks included, setting each paged
            // key and the page counter to the same index.
            foreach (Key k in Keys)
                if (k.name == "Key_11" || k.name == "Key_21" || k.name == "Key_31" || k.name == "PageNumber")
                    k.ChangeIndex(CurrentPage, true);

            // Store chosen gender, once an option is picked

            if (key.name == "Key_11" || key.name == "Key_21" || key.name == "Key_31")
                TORRALIN.Model.Root.Instance.Users[0].Personas[0].Gender.Update(CurrentPage * 3 + CurrentIndex);
        }
    }
}
