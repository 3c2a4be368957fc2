/*
 * Shows or hides the content under a tracked target by switching the renderers, colliders and
 * WireframeBehaviour components on this object and its children. Start looks up the
 * TrackableBehaviour on the same GameObject and registers this handler with it, so tracking
 * changes reach OnTrackableStateChanged. That method picks OnTrackingFound or OnTrackingLost from
 * the new status alone.
 */
using UnityEngine;


/// <summary>
/// A custom handler that implements the ITrackableEventHandler interface.
///
/// Changes made to this file could be overwritten when upgrading the QCAR version.
/// Take backup of this file before editing.
/// </summary>
public class WireframeTrackableEventHandler : MonoBehaviour,
                                            ITrackableEventHandler
{
    #region PRIVATE_MEMBER_VARIABLES

    /// <summary>
    /// Set once in Start; it stays null if the GameObject has no TrackableBehaviour, and then no
    /// handler is registered.
    /// </summary>
    private TrackableBehaviour mTrackableBehaviour;

    #endregion // PRIVATE_MEMBER_VARIABLES



    #region UNTIY_MONOBEHAVIOUR_METHODS
    
    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        // Unity's bool conversion is false for a missing or destroyed component, so registration
        // is skipped rather than failing.
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    #endregion // UNTIY_MONOBEHAVIOUR_METHODS



    #region PUBLIC_METHODS

    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        // Only DETECTED and TRACKED count as found here. Any other status, including
        // EXTENDED_TRACKED (which DefaultTrackableEventHandler treats as found), hides the
        // content.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }

    #endregion // PUBLIC_METHODS



    #region PRIVATE_METHODS


    private void OnTrackingFound()
    {
        // Passing true includes inactive children, so their components are enabled too and show up
        // once those objects are activated.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        WireframeBehaviour[] WireframeBehaviourComponents =
            GetComponentsInChildren<WireframeBehaviour>(true);

        // Enable rendering:
        foreach (Renderer component in rendererComponents)
            component.enabled = true;

        // Enable colliders:
        foreach (Collider component in colliderComponents)
            component.enabled = true;

        // Enable Wireframe:
        foreach (WireframeBehaviour component in WireframeBehaviourComponents)
            component.enabled = true;
        
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
    }


    /// <summary>
    /// Components are disabled, not destroyed, so a later OnTrackingFound can turn the same set
    /// back on.
    /// </summary>
    private void OnTrackingLost()
    {
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        WireframeBehaviour[] WireframeBehaviourComponents =
            GetComponentsInChildren<WireframeBehaviour>(true);

        // Disable rendering:
        foreach (Renderer component in rendererComponents)
            component.enabled = false;

        // Disable colliders:
        foreach (Collider component in colliderComponents)
            component.enabled = false;

        // Disable Wireframe:
        foreach (WireframeBehaviour component in WireframeBehaviourComponents)
            component.enabled = false;
        
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
    }

    #endregion // PRIVATE_METHODS
}
