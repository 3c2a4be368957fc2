using UnityEngine;
using TORRALIN.Data;
using TORRALIN.Model;

namespace TORRALIN.Unity
{
/// <summary>
/// Counts the value of the widget's first text node down in seconds and reacts with "activate" once
/// it reaches zero.
/// </summary>
public class CountdownTimer : MonoBehaviour {
	private WidgetBehaviour Widget;
	private Text TimeNode;
	private float RemainingTime;

    // Use this for initialization
    void Start () {
		Widget = base.GetComponent<WidgetBehaviour> ();
		TimeNode = Widget.TextNodes [0];
		Widget.EnabledStateChanged += UpdateRemainingTimeValue;
    		UpdateRemainingTimeValue (null);
    }
    
    // Update is called once per frame
    void Update ()
    {
        	// Only Process When Enabled
    		if (!Widget.Enabled)
    			return;

    		// The cast truncates, so "activate" fires on every frame once less than one second
    		// remains, until the widget is disabled.
    		if ((int)RemainingTime <= 0) {
    			Widget.React("activate");
    		} else {
    			RemainingTime -= Time.deltaTime;
    			TimeNode.Update(((int)RemainingTime).ToString());
    		}
    }

	/// <summary>
	/// The time is read again on every enable; the value must parse as a float.
	/// </summary>
	private void UpdateRemainingTimeValue (WidgetBehaviour widget)
	{
		// Do Not Update If Widget Not Enabled
		if (Widget.Enabled)
			RemainingTime =  float.Parse (TimeNode.Value);
	}
}
}
