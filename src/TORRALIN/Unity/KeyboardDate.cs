using System;
using System.Globalization;

using UnityEngine;

using TORRALIN;

namespace TORRALIN.Unity
{
	/// <summary>
	/// TORRALIN keyboard which supports selecting a date.
	/// </summary>
	public class KeyboardDate : Keyboard
	{
		#region Attributes
		
		/// <summary>
		/// DateTime instance representing the current date being selected.
		/// </summary>
		private DateTime Date;
		
		/// <summary>
		/// CultureInfo instance used for values formatting.
		/// </summary>
		private CultureInfo Culture;
		
		#endregion
		
		private void Start()
		{
			// Call parent's initialization method
			this.Initialize();
			
			// Month names and numbers are formatted with Spanish culture.
			this.Culture = new CultureInfo("es-ES");
			
			// Basic date
			this.Date = new DateTime(1984, 1, 1);
			
			// Set texts
			this.Texts["DayValue"].text = this.Date.ToString("dd", this.Culture);
			this.Texts["MonthValue"].text = this.Date.ToString("MMMM", this.Culture);
			this.Texts["YearValue"].text = this.Date.ToString("yyyy", this.Culture);
			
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
		
		/// <summary>
		/// The day and month keys wrap within their month and year, so only the year keys change
		/// higher fields.
		/// </summary>
		public override void KeyPressed(Key key)
		{
			// Don't do anything if key is not enabled
			if(key.Values == null)
				return;
			
			if(key.Values[key.CurrentIndex] == null)
				return;
			
			// Shortcuts
			DateTime d = this.Date;
			
			switch(key.name)
			{
				case "Key_01":
					// OK key
					this.ParentWidget.Selected = false;
					break;
					
				// Day
				case "Key_11":
				
					// Apply change
					this.Date = this.Date.AddDays(-1);
					
					// Check for month boundaries: wrap to the last day of the same month
					if(this.Date.Month != d.Month) this.Date = d.AddDays(DateTime.DaysInMonth(d.Year, d.Month) - 1);
					break;
					
				case "Key_12":
				
					// Apply change
					this.Date = this.Date.AddDays(1);
					
					// Check for month boundaries
					if(this.Date.Month != d.Month) this.Date = this.Date.AddMonths(-1);
					break;
					
				// Month
				case "Key_21":
				
					// Apply change
					this.Date = this.Date.AddMonths(-1);
					
					// Check for year boundaries
					if(this.Date.Year != d.Year) this.Date = this.Date.AddYears(1);
					break;
					
				case "Key_22":
				
					// Apply change
					this.Date = this.Date.AddMonths(1);
					
					// Check for year boundaries
					if(this.Date.Year != d.Year) this.Date = this.Date.AddYears(-1);
					break;
					
				// Year
				case "Key_31":
				
					// Apply change
					this.Date = this.Date.AddYears(-1);
					break;
					
				case "Key_32":
				
					// Apply change
					this.Date = this.Date.AddYears(1);
					break;
			}
			
			// Change key text values
			this.Texts["DayValue"].text = this.Date.ToString("dd", this.Culture);
			this.Texts["MonthValue"].text = this.Date.ToString("MMMM", this.Culture);
			this.Texts["YearValue"].text = this.Date.ToString("yyyy", this.Culture);
			
			// Update value
			this.TextNode.Update(this.Date.Date.ToString("dd-MM-yyyy", this.Culture));
			
			// Update birth date
			TORRALIN.Model.Root.Instance.Users[0].Personas[0].Birthday.Update(this.Date.Day, this.Date.Month, this.Date.Year);
			
			// Display age (to check for errors)
			TimeSpan age = DateTime.Now - this.Date;
			// A birth date after today gives age zero
			if(age < TimeSpan.Zero) age = TimeSpan.Zero;
			
			Manager.GetResource(null, "UserAge").Update(((DateTime.MinValue + age).Year -1).ToString());
		}
	}
}
