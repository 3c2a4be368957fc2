using UnityEngine;

namespace TORRALIN.Unity
{
/// <summary>
/// Key
/// Takes Care Of A Single Key In A Keyboard
/// </summary>
public class Key : MonoBehaviour
{
	// Keyboard Object    
	// The Gameobject That This Key Represents, Or Is Part Of.    
	private Keyboard Keyboard;
	
	// Symbol Gameobject
	// The Gameobject That Holds The Symbol. 
	private GameObject Symbol;
	
	[HideInInspector]
	// Index Of Current Symbol / (Value) To Display. 
	public int CurrentIndex;
	
	[HideInInspector]
	// All Values To Display
	public string[] Values;

    // Symbol Appearance, Set Per Key By The Keyboards
    public Font SymbolFont;
    public float SymbolSize;
    public Material SymbolMaterial;

	// Symbol's Mesh To Display
	private TextMesh SymbolText;

	// Last Key Affected
	private static Key LastKeyPressed;
	
	// Last Time Pressed With Delay
	private static float LastTimePressed = 0;
	
	// Time That Must Pass Between Presses When Key Is Held.
	private const float TimeBetweenPresses = 0.5f;
	
	/// <summary>
	/// Initializeses The keys when they awakens.
	/// </summary>
	public void Awake ()
	{
		// Create Links 
		// To Keyboard
		this.Keyboard = base.GetComponentInParent<Keyboard>();

		// Create Symbol For Key.
		Symbol = new GameObject ("Symbol"); 
		SymbolText = Symbol.AddComponent<TextMesh> ();
		Symbol.transform.parent = base.transform;
        Symbol.layer = base.gameObject.layer;

		// Set Position And Unset Rotations				
		Symbol.transform.localPosition = new Vector3 (0, 0.0005f, 0.0005f);
		Symbol.transform.localEulerAngles = new Vector3 (90, 0, 0);
		
		// Set Symbol Values and Text
		if(Values.Length > 0)
			SymbolText.text = Values[0];	
        
        SymbolText.font = SymbolFont; 
        SymbolText.anchor = TextAnchor.MiddleCenter; 
        SymbolText.alignment = TextAlignment.Center;
        SymbolText.fontSize = 64;
        SymbolText.characterSize = SymbolSize;

		SymbolText.renderer.material = SymbolMaterial;
	}

	// Called On Pressed Mode
	public void OnPressed (RaycastHit hit)
	{
		// Reset Last Time Pressed
		Key.LastTimePressed = 0;

		// Press This Key
		this.Press ();
	}
	
	// Called On Crossed Mode
	public void OnCrossed (RaycastHit hit)
	{
		// If We Are Already Hovering Over This Key,
		// Apply Delay Before Trigering Again.
		if (Key.LastKeyPressed == this)
		{
			// Hovering the same key repeats a press after each 0.5 seconds of continued hover.
			Key.LastTimePressed += Time.deltaTime;
			
			if(Key.LastTimePressed > Key.TimeBetweenPresses)
			{
				// Reset Last Time Pressed
				Key.LastTimePressed = 0;
				
				// Trigger Again
				this.Press();
			}
		}
		else
		{
			// Key Has Changed, Assign New Reference
			// And Reset Last Press Duration
			Key.LastKeyPressed = this;
			Key.LastTimePressed = 0;
		}
	}
	
	// Something Triggered This Key
	public void Press ()
	{
		// Cast Event
		OutputManager.PlaySound ("Click", base.transform.position, .5f);	

		this.Keyboard.KeyPressed (this);	

		// Play Animation If Any
		if (this.animation) {
			this.animation.Stop ();
			this.animation.Play ("HideKey");
			this.animation.PlayQueued ("ShowKey");
		}
	}

	// Update Value At Index
	public void UpdateValue (int index, string value)
	{
		// Update Entry
		this.Values [index] = value;

		// If Index Is Currenty Selected, Update Text 
		if (index == this.CurrentIndex)
			SymbolText.text = this.Values [index];
	}

	// Change The Current Index To Display
	public void ChangeIndex (int newIndex, bool forced = false)
	{
		// Get Old Value
		string oldValue = null;
		// Indexes outside Values count as a null value, which shows as an empty symbol.
		if (this.Values.Length > CurrentIndex)
			oldValue = this.Values [CurrentIndex];

		// Get New Value
		string newValue = null;
		if (this.Values.Length > newIndex)
		    newValue = this.Values [newIndex];

		// Update Gameobject, Animations Only If Not Identicle
		if (oldValue != newValue || forced) {
			this.animation.Stop ();

			if (oldValue != null && oldValue != "")
					this.animation.PlayQueued ("HideKey");

			if (newValue != null && newValue != "")
					this.animation.PlayQueued ("ShowKey");

			// Update Text To Display The Correct Value
			if (newValue != null)
				SymbolText.text = newValue;
			else
				SymbolText.text = "";
		}
		// Update Variable, So Known Where We Currently Are
		this.CurrentIndex = newIndex;
	}
}
}
