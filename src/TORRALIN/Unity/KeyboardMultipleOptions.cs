using System;

using UnityEngine;

using TORRALIN;
using TORRALIN.Model;

namespace TORRALIN.Unity
{
	/// <summary>
	/// TORRALIN keyboard which supports cycling through the values of three options.
	/// </summary>
	public class KeyboardMultipleOptions : Keyboard
	{
		/// <summary>
		/// Option class specification.
		/// </summary>
		private class Option
		{
			/// <summary>
			/// String property containing referenced option's label.
			/// </summary>
			public string Label;
			
			/// <summary>
			/// String array containing referenced option's available values.
			/// </summary>
			public string[] Values;
			
			/// <summary>
			/// Integer value indicating the index of the currently selected value.
			/// </summary>
			public int ValueIndex;
			
			/// <summary>
			/// Text property containing referenced option's resulting value.
			/// </summary>
			public TORRALIN.Data.Text Value;
		}
		
		#region Properties
		
		/// <summary>
		/// Array containing values describing each input option.
		/// </summary>
		private Option[] Options;
		
		#endregion
		
		/// <summary>
		/// Exactly three options are read from the resources "Option0" to "Option2"; each Values
		/// list needs at least one entry.
		/// </summary>
		private void Start()
		{
			// Call parent's initialization method
			this.Initialize();
			
			// Build options array
			this.Options = new Option[3];
			
			// One per option (three)
			for(int i = 0; i < 3; ++i)
			{
				// Shortcut
				Option option = this.Options[i] = new Option();
				
				option.Label = Manager.GetResource(ParentWidgetNode, "Option" + i + "Label").Value;
				option.Values = Manager.GetResource(ParentWidgetNode, "Option" + i + "Options").Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
				option.Value = Manager.GetResource(ParentWidgetNode, "Option" + i + "Value");
				// The index always starts at 0, so the stored value is not read back when the
				// widget is built.
				option.ValueIndex = 0;
				
				// Set initial text in key
				this.Texts["Option" + i + "Label"].text = option.Label;
				this.Texts["Option" + i + "Value"].text = option.Values[0];
			}
			
			// Register events
			this.ParentWidget.SelectedStateChanged += new WidgetBehaviour.EventHandler(OnWidgetSelected);
		}
		
		private void OnWidgetSelected(WidgetBehaviour widget)
		{
			// Check if widget is getting selected, and has already been confirmed
			if(widget.Selected && !this.TextNode.IsEmpty)
				// Count a non-interactive error
				MetricsManager.AddError(MetricsManager.TaskId.UC1B);
		}
		
		private void LateUpdate()
		{
			// Record metrics if widget is currently selected
			if(this.ParentWidget.Selected)
				MetricsManager.AddTime(MetricsManager.TaskId.UC1B, Time.deltaTime);
		}
		
		public override void KeyPressed(Key key)
		{
			// Don't do anything if key is not enabled
			if(key.Values == null)
				return;
			
			if(key.Values[key.CurrentIndex] == null)
				return;
			
			// Default values (default: no option, no changes)
			int option    = 0;
			// Keys with no option set, OK among them, keep option 0 and direction 0; they still
			// push option 0 to Laterality and rebuild the text.
			int direction = 0;
			
			switch(key.name)
			{
			// This key marks the widget as confirmed (and unselected)
			case "Key_01":
				// Unselect this widget
				this.ParentWidget.Selected = false;
				break;
				
			// Rotate between first option
			case "Key_11":
				option = 0;
				direction = -1;
				break;
				
			case "Key_12":
				option = 0;
				direction = 1;
				break;
				
			// Rotate between second option
			case "Key_21":
				option = 1;
				direction = -1;
				break;
				
			case "Key_22":
				option = 1;
				direction = 1;
				break;
				
			// Rotate between third option
			case "Key_31":
				option = 2;
				direction = -1;
				break;
				
			case "Key_32":
				option = 2;
				direction = 1;
				break;
			}
			
			// Shortcut
			Option o = this.Options[option];
			
			// Check if direction has been set
			if(direction != 0)
			{
				if(direction > 0)
				{
					if(o.ValueIndex < o.Values.Length - 1)
						++o.ValueIndex;
					// Circular switch
					else
						o.ValueIndex = 0;
				}
				else
				{
					if(o.ValueIndex > 0)
						--o.ValueIndex;
					// Circular switch
					else
						o.ValueIndex = o.Values.Length - 1;
				}
				
				// Update option's value
				o.Value.Update(o.ValueIndex.ToString());
				
				// Update text in key
				this.Texts["Option" + option + "Value"].text = o.Values[o.ValueIndex];
			}

			// Update global node value
			switch(option)
			{
				case 0:
					Root.Instance.Users[0].Personas[0].Laterality.Update(this.Options[0].ValueIndex);
					break;
				case 1:
					Root.Instance.Users[0].Personas[0].Vision.Update(this.Options[1].ValueIndex);
					break;
				case 2:
					Root.Instance.Users[0].Personas[0].ColorBlindness.Update(this.Options[2].ValueIndex);
					break;
			}
			
			// Update widget text
			string text = "";
			
			for(option = 0; option < 3; ++option)
			{
				o = this.Options[option];
				
				// Index 0 counts as no choice and is left out of the summary; chosen labels are
				// joined with " y ".
				if(o.ValueIndex != 0)
				{
					if(text.Length > 0)
						text += " y ";
					
					text += o.Values[o.ValueIndex];
					
					// Use complex text if length exceeds 20 characters
					if(text.Length > 20)
					{
						// Complex value text
						text = Manager.GetResource(ParentWidgetNode, "ComplexValue").Value;
						break;
					}
				}
			}
			
			// Default value text
			if(text == "")
				text = Manager.GetResource(ParentWidgetNode, "DefaultValue").Value;
			
			// Update widget
			this.TextNode.Update(text);
		}
	}
}
