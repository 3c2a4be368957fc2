using UnityEngine;
using System.Collections.Generic;
using TORRALIN.Data;
using TORRALIN.Model;

namespace TORRALIN.Unity
{
public abstract class Keyboard : MonoBehaviour
{
	// Keyboard Properties
	
	// Default Keyboard Keys Collection
	protected Key[] Keys;
	
	// TextNode To Update
	protected Text TextNode;
	
	protected WidgetBehaviour ParentWidget;
	
	protected Widget ParentWidgetNode;
	
	// Dictionary Of Textmeshes To Fill In With Text!
	protected Dictionary<string, TextMesh> Texts;
		
	/// <summary>
	/// The keyboard scale is twice the camera distance, clamped to between 1 and 1.75, so it stays
	/// readable far away.
	/// </summary>
	private const float ScaleFactorMultiplier = 2.0f;
	private const float MinScaleFactor = 1.0f;
	private const float MaxScaleFactor = 1.75f;
	
	// Key Presses
	
	// Each Child Should Implement Abstract....
	// Fill In Action Since Various Kinds Of Actions Can Happen
	// Given Keyboard Type...
	public abstract void KeyPressed (Key key);
	
    // Initialize Keyboard Fields
	protected void Initialize ()
	{
		// Expects the widget two levels up; a missing parent throws here before the null check
		// below.
		ParentWidget = transform.parent.parent.GetComponent<WidgetBehaviour> ();
		ParentWidgetNode = ParentWidget.WidgetNode;
		
		// Get Target Node To Update. Use Parent's TextNodes[1], As TextNodes[0] Is Shown During Configuration Time!
		if (ParentWidget != null && ParentWidget.TextNodes.Count > 1)
			TextNode = ParentWidget.TextNodes [1];
		
		// Loop Through All Keys!
		Keys = GetComponentsInChildren<Key> ();
		
		// Find All 'User Editable' Text Mess!
		TextMesh[] texts = this.GetComponentsInChildren<TextMesh> ();
		
		// Save Editable TextMesh
		Texts = new Dictionary<string, TextMesh> ();
		foreach (TextMesh text in texts) {
			// The symbol meshes that keys create in Awake are left out; other text mesh names must
			// be unique, or Add throws.
			if (text.name != "Symbol")
				Texts.Add (text.name, text);
		}
	}
	
	protected virtual void Update ()
	{
		// Do Not Update If Widget Not Selected
		if (!ParentWidget.Selected)
			return;
		
		// Scale The Size Of The Widget So It Can Be Read From All Distances...
		float distance = Vector3.Distance (transform.position, TORRALIN.Unity.AugmentedReality.CameraObject.transform.position) * ScaleFactorMultiplier;
		
		if (distance < MinScaleFactor)
			distance = MinScaleFactor;
		else if (distance > MaxScaleFactor)
			distance = MaxScaleFactor;
		
		transform.localScale = new Vector3 (distance, distance, distance);
	}
}
}
