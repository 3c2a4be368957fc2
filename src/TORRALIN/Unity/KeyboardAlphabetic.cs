using System.Collections.Generic;

using UnityEngine;

using TORRALIN;
using TORRALIN.Model;

namespace TORRALIN.Unity
{
	/// <summary>
	/// TORRALIN keyboard which supports typing alphabetic values.
	/// </summary>
	public class KeyboardAlphabetic : Keyboard
	{
		/// <summary>
		/// Initialize must run before any key press, since the key handlers read the Keys
		/// collection and TextNode.
		/// </summary>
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
		/// Index 0 of a key's values is the uppercase set, 1 lowercase, 2 and 3 symbol sets; every
		/// toggle moves all keys to the same index.
		/// </summary>
		public override void KeyPressed(Key key)
		{
			// Keys with no values, or with no value at the current index, are treated as disabled
			// and ignored.
			if(key.Values == null)
				return;
			
			if(key.Values[key.CurrentIndex] == null)
				return;
			
			// Shortcuts
			string      value = this.TextNode.Value;
			string keyValue = key.Values[key.CurrentIndex];
			int     keyIndex  = key.CurrentIndex;
			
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
					// The set is chosen from the erased character, so that retyping it after a
					// deletion uses the same case.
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
				
				// Every erase counts as a correction in the metrics, even when the text was
				// already empty.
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
