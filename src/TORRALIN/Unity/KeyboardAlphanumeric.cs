using System.Collections.Generic;

using UnityEngine;

using TORRALIN;
using TORRALIN.Model;

namespace TORRALIN.Unity
{
	/// <summary>
	/// TORRALIN keyboard which supports typing alphanumeric values.
	/// </summary>
	public class KeyboardAlphanumeric : Keyboard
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
		/// The same case rules as the alphabetic keyboard apply, plus index 4 for the digit set.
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
			int     keyIndex  = key.CurrentIndex;
			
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
					char last = value[value.Length-1];
					
					// Check if erased an uppercase letter outside uppercase mode
					if(char.IsUpper(last) && key.CurrentIndex != 0)
					{
						// Toggle all keys to have uppercase start
						foreach(Key k in this.Keys)
							k.ChangeIndex(0);
					}
					
					// Check if erased a lowercase letter outside lowercase mode
					else if(char.IsLower(last) && key.CurrentIndex != 1)
					{
						// Toggle all keys to have lowercase start
						foreach(Key k in this.Keys)
							k.ChangeIndex(1);
					}
				
					// Remove character
					value = value.Remove(value.Length-1);
				}
				
				// Every erase counts as a correction, even when the text was already empty.
				MetricsManager.AddError(MetricsManager.TaskId.UC1A);
				
				break;
				
			// Toggle to 'uppercase' keyset
			case "ABC":
				foreach(Key k in this.Keys)
					k.ChangeIndex(0);
				break;
				
			// Toggle to 'lowercase' keyset
			case "abc":
				foreach(Key k in this.Keys)
					k.ChangeIndex(1);
				break;
				
			// Toggle to 'symbols' keyset
			case "SYM":
				foreach(Key k in this.Keys)
					k.ChangeIndex(2);
				break;
				
			// Toggle to 'symbols' keyset
			case "Sym":
				foreach(Key k in this.Keys)
					k.ChangeIndex(3);
				break;
			
			// Toggle to '123' keyset
			case "123":
				// Index 4 holds the digits, so every key must define at least five values for this
				// toggle to work.
				foreach(Key k in this.Keys)
					k.ChangeIndex(4);
				break;
				
			// This key (alphabetic value)
			default:
				// Update node
				value += keyValue;
			
				// Toggle special keys if required
				if(keyIndex == 1 && keyValue == " ")
				{
					// Toggle to 'uppercase' mode
					foreach(Key k in this.Keys)
						k.ChangeIndex(0);
				}
				else if(keyIndex == 0)
				{
					// Toggle to 'lowercase' mode
					foreach(Key k in this.Keys)
						k.ChangeIndex(1);
				}
				
				break;
			}
			
			// Update node
			this.TextNode.Update(value);
		}
	}
}
