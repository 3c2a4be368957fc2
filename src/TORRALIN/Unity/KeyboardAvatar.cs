using System;
using System.Collections.Generic;

using UnityEngine;

using TORRALIN;
using TORRALIN.Data;
using TORRALIN.Model;

namespace TORRALIN.Unity
{
	/// <summary>
	/// TORRALIN keyboard which supports selecting the user's avatar model.
	/// </summary>
	public class KeyboardAvatar : Keyboard
	{
		#region Constants
		
		/// <summary>
		/// Initial avatar's height in meters.
		/// </summary>
		private const float InitialHeight = 1.7f;
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Array containing available model values.
		/// </summary>
		private string[] ModelValues;
		
		/// <summary>
		/// Array containing available height values.
		/// </summary>
		private string[] HeightValues;
		
		/// <summary>
		/// Array containing available figure values.
		/// </summary>
		private string[] FigureValues;
		
		/// <summary>
		/// Integer representing index of currently selected model value.
		/// </summary>
		private int ModelIndex;
		
		/// <summary>
		/// Integer representing index of currently selected height value.
		/// </summary>
		private int HeightIndex;
		
		/// <summary>
		/// Integer representing index of currently selected figure value.
		/// </summary>
		private int FigureIndex;
		
		/// <summary>
		/// Text node containing currently selected model value.
		/// </summary>
		private Text ModelValue;
		
		/// <summary>
		/// Text node containing currently selected height value.
		/// </summary>
		private Text HeightValue;
		
		/// <summary>
		/// Text node containing currently selected figure value.
		/// </summary>
		private Text FigureValue;
		
		/// <summary>
		/// GameObject containing avatar's root object.
		/// </summary>
		private GameObject Avatar;
		
		/// <summary>
		/// Dictionary containing references to each individual avatar's component.
		/// </summary>
		private Dictionary<string, GameObject> Components;
		
		/// <summary>
		/// Vector3 value representing the initial position of the avatar's head 
		/// transform.
		/// </summary>
		private Vector3 HeadInitialPosition;
		
		/// <summary>
		/// Quaternion value representing the initial rotation of the avatar's head 
		/// transform.
		/// </summary>
		private Quaternion HeadInitialRotation;
		
		/// <summary>
		/// Boolean value indicating whether a model has previously been selected.
		/// </summary>
		private bool ModelAlreadySelected;
		
		#endregion
		
		/// <summary>
		/// The resource values are comma or space separated lists; empty entries are dropped, so a
		/// value may not contain a space.
		/// </summary>
		private void Start()
		{
			// Call parent's initialization method
			this.Initialize();
			
			// Delimiter used to split the option's values
			string[] delim = new string[] { ",", " " };
			
			// Build label and values arrays
			this.ModelValues    = Manager.GetResource(ParentWidgetNode, "AvatarModelValues").Value.Split(delim, StringSplitOptions.RemoveEmptyEntries);
			this.HeightValues = Manager.GetResource(ParentWidgetNode, "AvatarHeightValues").Value.Split(delim, StringSplitOptions.RemoveEmptyEntries);
			this.FigureValues = Manager.GetResource(ParentWidgetNode, "AvatarFigureValues").Value.Split(delim, StringSplitOptions.RemoveEmptyEntries);
			
			// Shortcuts
			this.ModelValue = Manager.GetResource(ParentWidgetNode, "AvatarModelValue");
			this.HeightValue = Manager.GetResource(ParentWidgetNode, "AvatarHeightValue");
			this.FigureValue = Manager.GetResource(ParentWidgetNode, "AvatarFigureValue");
			
			// Check if previously defined, and determine corresponding index
			for(int i = 0; i < ModelValues.Length; ++i)
				if(this.ModelValue.Value == ModelValues[i])
					this.ModelIndex = i;
					
			// Check if previously defined, and determine corresponding index
			for(int i = 0; i < HeightValues.Length; ++i)
				if(this.HeightValue.Value == HeightValues[i])
					this.HeightIndex = i;
			
			// Check if previously defined, and determine corresponding index
			for(int i = 0; i < FigureValues.Length; ++i)
				if(this.FigureValue.Value == FigureValues[i])
					this.FigureIndex = i;
			
			// Set text texts
			this.Texts["ModelLabel"].text = (string)Manager.GetResource(ParentWidgetNode, "AvatarModelLabel");
			this.Texts["HeightLabel"].text = (string)Manager.GetResource(ParentWidgetNode, "AvatarHeightLabel");
			this.Texts["FigureLabel"].text = (string)Manager.GetResource(ParentWidgetNode, "AvatarFigureLabel");
			this.Texts["Instructions"].text = Manager.GetResource(ParentWidgetNode, "Instructions").Value.Replace("//", "\n");
			
			// Set initial values
			this.Texts["ModelValue"].text = this.ModelValues[this.ModelIndex];
			this.Texts["HeightValue"].text = this.HeightValues[this.HeightIndex];
			this.Texts["FigureValue"].text = this.FigureValues[this.FigureIndex];
			
			// Avatar root object
			this.Avatar = this.GetComponentInChildren<Animator>().gameObject;
			
			// Build enumeration of avatar's components
			this.Components = new Dictionary<string, GameObject>();
			
			// The children must include "Head" and "Skeleton", which are looked up by name here
			// and later.
			foreach(Transform child in this.Avatar.transform)
				this.Components.Add(child.name, child.gameObject);
				
			// Store initial values for the head's transform
			this.HeadInitialPosition = this.Components["Head"].transform.localPosition;
			this.HeadInitialRotation = this.Components["Head"].transform.localRotation;
			
			// Until the user picks a model by hand, changes to gender may still choose the model
			// automatically.
			this.ModelAlreadySelected = false;
			
			// Register update events
			Root.Instance.Users[0].Personas[0].Gender.UpdatePerformed += new TORRALIN.Data.Node.EventHandler(UpdateAvatarValues);
			Root.Instance.Users[0].Personas[0].Laterality.UpdatePerformed += new TORRALIN.Data.Node.EventHandler(UpdateAvatarValues);
			
			// Handlers run in the order they were added, so the avatar is redrawn before the error
			// check on each selection change.
			this.ParentWidget.SelectedStateChanged += new WidgetBehaviour.EventHandler(UpdateAvatar);
			
			this.ParentWidget.SelectedStateChanged += new WidgetBehaviour.EventHandler(OnWidgetSelected);
		}
		
		/// <summary>
		/// The handlers on the user's data go with the keyboard.
		/// </summary>
		private void OnDestroy()
		{
			Root.Instance.Users[0].Personas[0].Gender.UpdatePerformed -= UpdateAvatarValues;
			Root.Instance.Users[0].Personas[0].Laterality.UpdatePerformed -= UpdateAvatarValues;
		}
		
		/// <summary>
		/// Selecting the widget again after it has a value counts as a correction.
		/// </summary>
		private void OnWidgetSelected(WidgetBehaviour widget)
		{
			// Check if widget is getting selected, and has already been confirmed
			if(widget.Selected && !this.TextNode.IsEmpty)
				// Count a non-interactive error
				MetricsManager.AddError(MetricsManager.TaskId.UC1C);
		}
		
		private void LateUpdate()
		{
			// Check if widget is currently selected and TORRALIN-AR has been initialized
			if(this.ParentWidget.Selected && AugmentedReality.Initialized)
			{
				// Shortcut
				Transform head = this.Components["Head"].transform;
			
				// Make head point to camera's location
				head.LookAt(AugmentedReality.CameraObject.transform);
				
				// Bring angle back within 60 degrees of the initial rotation
				while(Quaternion.Angle(head.localRotation, this.HeadInitialRotation) > 60)
					head.localRotation = Quaternion.Lerp(this.HeadInitialRotation, head.localRotation, 0.95f);
				
				// Record metrics
				MetricsManager.AddTime(MetricsManager.TaskId.UC1C, Time.deltaTime);
			}
		}
		
		/// <summary>
		/// A gender value of 1 picks model index 1, any other value picks index 0; laterality
		/// changes only redraw the avatar.
		/// </summary>
		private void UpdateAvatarValues(TORRALIN.Data.Node node)
		{
			// Skip if model has already been selected
			if(!this.ModelAlreadySelected)
			{
				// Check model based on user's gender
				this.ModelIndex = (Root.Instance.Users[0].Personas[0].Gender.Value == 1) ? 1 : 0;
				
				// Update text
				this.Texts["ModelValue"].text = this.ModelValues[this.ModelIndex];
				
				// Update value
				this.ModelValue.Update(this.ModelValues[this.ModelIndex]);
			}
			
			// Update avatar using new values
			this.UpdateAvatar(null);
		}
		
		/// <summary>
		/// The name built here is "Male" or "Female" plus "00" and the figure number starting at 1,
		/// so figure index 2 with model 1 gives "Female003".
		/// </summary>
		private void UpdateAvatar(WidgetBehaviour widget)
		{
			// Enable corresponding figure
			string component = ((this.ModelIndex == 0) ? "Male" : "Female") +
				"00" + (this.FigureIndex+1).ToString();
			
			// Enable and disable avatar's components
			foreach(GameObject avatarComponent in this.Components.Values)
				if(avatarComponent.name.Contains("ale")) avatarComponent.renderer.enabled = avatarComponent.name == component;
			
			// Update scale
			// Laterality value
			float laterality = ((int)Root.Instance.Users[0].Personas[0].Laterality != 1) ? 1 : -1;
			
			// Calculate new height value in meters
			float height = 1.5f + (0.050f * this.HeightIndex);
			
			// Set new scale
			this.Components["Skeleton"].transform.localScale = 
				new Vector3(laterality, 1f, 1f) * height / InitialHeight;
			
			// Update Z position of head
			this.Components["Head"].transform.localPosition = 
				new Vector3(this.HeadInitialPosition.x, this.HeadInitialPosition.y * height / InitialHeight, this.HeadInitialPosition.z);
			
			// Check if a picture has been taken
			if(CameraImage.FinalImage != null)
			{
				// Update texture for avatar's face
				GameObject face = GameObject.Find("Face");
				face.renderer.material.SetTexture("_Texture2", CameraImage.FinalImage);
				
				// Adapt flipped UV scale
				face.renderer.material.SetTextureScale("_Texture2", new Vector2(0.9f, 1.1f));
				
				// Correct UV offset
				face.renderer.material.SetTextureOffset("_Texture2", new Vector2(0.0f, 0.0f));
			}
		}
		
		/// <summary>
		/// Keys are told apart by their GameObject name; pairs ending in 1 and 2 step back and
		/// forward with wraparound.
		/// </summary>
		public override void KeyPressed(Key key)
		{
			switch(key.name)
			{
			case "Key_11":
				
				if(this.ModelIndex > 0)
					--this.ModelIndex;
				else
					this.ModelIndex = this.ModelValues.Length - 1;
				
				// Update text
				this.Texts["ModelValue"].text = this.ModelValues[this.ModelIndex];
				
				// Update value
				Manager.GetResource(this.ParentWidgetNode, "AvatarModelValue").Update(
					this.ModelValues[this.ModelIndex]);
				
				// A manual pick stops later gender updates from overriding the model.
				this.ModelAlreadySelected = true;
				
				break;
				
			case "Key_12":
				
				if(this.ModelIndex < this.ModelValues.Length - 1)
					++this.ModelIndex;
				else
					this.ModelIndex = 0;
				
				// Update text
				this.Texts["ModelValue"].text = this.ModelValues[this.ModelIndex];
				
				// Update value
				Manager.GetResource(this.ParentWidgetNode, "AvatarModelValue").Update(
					this.ModelValues[this.ModelIndex]);
					
				this.ModelAlreadySelected = true;
				
				break;
				
			case "Key_21":
				
				if(this.HeightIndex > 0)
					--this.HeightIndex;
				else
					this.HeightIndex = this.HeightValues.Length - 1;
				
				// Update text
				this.Texts["HeightValue"].text = this.HeightValues[this.HeightIndex];
				
				// Update value
				Manager.GetResource(this.ParentWidgetNode, "AvatarHeightValue").Update(
					this.HeightValues[this.HeightIndex]);
				
				break;
				
			case "Key_22":
				
				if(this.HeightIndex < this.HeightValues.Length - 1)
					++this.HeightIndex;
				else
					this.HeightIndex = 0;
				
				// Update text
				this.Texts["HeightValue"].text = this.HeightValues[this.HeightIndex];
				
				// Update value
				Manager.GetResource(this.ParentWidgetNode, "AvatarHeightValue").Update(
					this.HeightValues[this.HeightIndex]);
				
				break;
				
			case "Key_31":
				
				if(this.FigureIndex > 0)
					--this.FigureIndex;
				else
					this.FigureIndex = this.FigureValues.Length - 1;
				
				// Update text
				this.Texts["FigureValue"].text = this.FigureValues[this.FigureIndex];
				
				// Update value
				Manager.GetResource(this.ParentWidgetNode, "AvatarFigureValue").Update(
					this.FigureValues[this.FigureIndex]);
				
				break;
				
			case "Key_32":
				
				if(this.FigureIndex < this.FigureValues.Length - 1)
					++this.FigureIndex;
				else
					this.FigureIndex = 0;
				
				// Update text
				this.Texts["FigureValue"].text = this.FigureValues[this.FigureIndex];
				
				// Update value
				Manager.GetResource(this.ParentWidgetNode, "AvatarFigureValue").Update(
					this.FigureValues[this.FigureIndex]);
				
				break;
			
			// This turns the avatar's parent, so the avatar moves around the parent's origin.
			case "Key_41":
				// Rotate avatar 30 degrees clockwise around user
				this.Avatar.transform.parent.Rotate(0f, 30f, 0f, Space.Self);
				
				// No need to update the avatar since its rotation is independent from user parameters
				return;
				
			case "Key_42":
				// Rotate avatar 30 degrees counter-clockwise around user
				this.Avatar.transform.parent.Rotate(0f, -30f, 0f, Space.Self);
				
				// No need to update the avatar since its rotation is independent from user 
				// parameters
				return;
			
			// The avatar was clicked
			case "AvatarBase":
				// Clear helper text
				this.Texts["Instructions"].text = "";
				
				// "Salute" animation
				this.Avatar.animation.Play("Salute");
				
				// "Saludar" audio output
				if(OutputManager.SoundExists("Salute"))
					OutputManager.PlaySound("Salute", this.Avatar.transform.position, 1.0f);
					
				// No need to update the avatar since its rotation is independent from user 
				// parameters
				return;
			
			// This key (marks the widget as confirmed (and unselected)
			case "Key_OK":
				// Unselect this widget
				this.ParentWidget.Selected = false;
				
				// Save the value
				this.TextNode.Update(Manager.GetResource(ParentWidgetNode, "Obtained").Value);
				
				// No need to update the avatar since its rotation is independent from user parameters
				return;
			}
			
			// Update avatar using new values
			this.UpdateAvatar(null);
		}
	}
}
