using System;

using UnityEngine;

using TORRALIN;
using TORRALIN.Model;

namespace TORRALIN.Unity
{
	/// <summary>
	/// TORRALIN keyboard which supports selecting the operating system's main  
	/// color.
	/// </summary>
	public class KeyboardColor : Keyboard
	{
		#region Properties
		
		/// <summary>
		/// Array containing TORRALIN colors.
		/// </summary>
		private TORRALIN.Data.Color[] Colors;
		
		/// <summary>
		/// Array containing values describing each input option.
		/// </summary>
		private string[] ColorNames;
		
		#endregion
		
		/// <summary>
		/// The colour keys are named "Key_Color" plus an index from 0 to 7 into this array; any
		/// other index throws.
		/// </summary>
		private void Start()
		{
			// Call parent's initialization method
			this.Initialize();
			
			// Populate colors array
			this.Colors = new TORRALIN.Data.Color[8];
			
			// Define each color key's diffuse color
			this.Colors[0] = new TORRALIN.Data.Color("Red", null, 0.8f, 0.0f, 0.0f);
			this.Colors[1] = new TORRALIN.Data.Color("Orange", null, 0.8f, 0.4f, 0.0f);
			this.Colors[2] = new TORRALIN.Data.Color("Yellow", null, 0.8f, 0.8f, 0.0f);
			this.Colors[3] = new TORRALIN.Data.Color("Green", null, 0.0f, 0.8f, 0.0f);
			this.Colors[4] = new TORRALIN.Data.Color("Aqua", null, 0.0f, 0.8f, 0.8f);
			this.Colors[5] = new TORRALIN.Data.Color("Blue", null, 0.0f, 0.0f, 0.9f);
			this.Colors[6] = new TORRALIN.Data.Color("Violet", null, 0.8f, 0.0f, 0.8f);
			this.Colors[7] = new TORRALIN.Data.Color("Grey", null, 0.8f, 0.8f, 0.8f);
			
			// Set initial text
			this.Texts["Instructions"].text = (string)Manager.GetResource(ParentWidgetNode, "Instructions");
			
			// ColorNames is matched to Colors by position, so the "Values" resource must list them
			// in the same order.
			this.ColorNames = Manager.GetResource(ParentWidgetNode, "Values").Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
			
			// Register update events
			this.ParentWidget.SelectedStateChanged += new WidgetBehaviour.EventHandler(UpdateColors);
			
			this.ParentWidget.SelectedStateChanged += new WidgetBehaviour.EventHandler(OnWidgetSelected);
		}
		
		private void OnWidgetSelected(WidgetBehaviour widget)
		{
			// Check if widget is getting selected, and has already been confirmed
			if(widget.Selected && !this.TextNode.IsEmpty)
				// Count a non-interactive error
				MetricsManager.AddError(MetricsManager.TaskId.UC1C);
		}
		
		/// <summary>
		/// Colour keys are painted again each time the selection changes and after each pick.
		/// </summary>
		private void UpdateColors(WidgetBehaviour widget)
		{
			foreach(Key key in this.Keys)
			{
				// Only keys whose name contains "Color" are painted; others are left as they are.
				if(key.name.Contains("Color"))
					key.renderer.material.color = Element.ToColor(this.Colors[int.Parse(key.name.Replace("Key_Color", ""))]);
			}
		}
		
		private void LateUpdate()
		{
			// Record metrics if widget is currently selected
			if(this.ParentWidget.Selected)
				MetricsManager.AddTime(MetricsManager.TaskId.UC1C, Time.deltaTime);
		}
		
		public override void KeyPressed(Key key)
		{
			switch(key.name)
			{
				case "Key_OK":
					// Unselect this widget
					this.ParentWidget.Selected = false;
					break;
					
				// Every key other than OK is taken as a colour key; a name that does not reduce to
				// a number throws in int.Parse.
				default:
					int i = int.Parse(key.name.Replace("Key_Color", ""));
					
					// Update main field
					this.TextNode.Update(this.ColorNames[i]);
					
					// Update preferences table
					Root.Instance.Users[0].Preferences[0].MainColor.Update(this.Colors[i]);
					
					// Update materials
					Element.UpdateMaterials(null);
					
					// Update secondary colors
					this.UpdateColors(null);
					break;
			}
		}
	}
}
