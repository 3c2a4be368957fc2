using System.Collections.Generic;

using UnityEngine;

using TORRALIN;
using TORRALIN.Model;

namespace TORRALIN.Unity
{
	/// <summary>
	/// TORRALIN keyboard which supports typing e-mail addresses.
	/// </summary>
	public class KeyboardEmailAddress : Keyboard
	{
		private void Start()
		{
			// Call parent's initialization method
			this.Initialize();
		}
		
		private void LateUpdate()
		{
			// Record metrics if widget is currently selected
			if(this.ParentWidget.Selected)
				MetricsManager.AddTime(MetricsManager.TaskId.UC1A, Time.deltaTime);
		}
		
		/// <summary>
		/// Here index 0 is lowercase and 1 uppercase, the reverse of the alphabetic keyboards, and
		/// the case never switches by itself.
		/// </summary>
		public override void KeyPressed(Key key)
		{
			if(key.Values == null)
				return;
			
			if(key.Values[key.CurrentIndex] == null)
				return;
			
			// Shortcuts
			string      value = this.TextNode.Value;
			string keyValue = key.Values[key.CurrentIndex];
			
			// Determine key's associated type
			switch(keyValue)
			{
			// This key marks the widget as confirmed (and unselected)
			case "OK":
				// Unselect this widget
				this.ParentWidget.Selected = false;
				break;
				
			// Erase last key
			case "<--":
				// Remove most recently added value
				if(value.Length > 0)
				{
					value = value.Remove(value.Length-1);
				}
				// Every erase counts as a correction, even when the text was already empty.
				MetricsManager.AddError(MetricsManager.TaskId.UC1A);
				break;
				
			// Toggle to 'lowercase' keyset
			case "abc":
				foreach(Key k in this.Keys)
					k.ChangeIndex(0);
				break;
				
			// Toggle to 'uppercase' keyset
			case "ABC":
				foreach(Key k in this.Keys)
					k.ChangeIndex(1);
				break;
				
			// Toggle to 'symbols' keyset
			case "!#$":
				foreach(Key k in this.Keys)
					k.ChangeIndex(2);
				break;
				
			// This key (alphabetic value)
			default:
				// Update node
				value += keyValue;
				break;
			}
			
			// Update node
			this.TextNode.Update(value);
		}
	}
}
