// Stand-in for the AR tracking SDK's trackables (see README.md): a named target whose status the
// host changes; every registered handler hears the previous and the new status.
using System.Collections.Generic;
using UnityEngine;

public interface ITrackableEventHandler
{
    void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

public abstract class TrackableBehaviour : MonoBehaviour
{
    public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

    [SerializeField]
    internal string mTrackableName = "";

    private readonly List<ITrackableEventHandler> mHandlers = new List<ITrackableEventHandler>();

    public string TrackableName { get { return mTrackableName; } }

    public Status CurrentStatus { get; private set; } = Status.NOT_FOUND;

    public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
    {
        mHandlers.Add(trackableEventHandler);
    }

    /// <summary>Stand-in only: the host reports a new tracking status.</summary>
    public void ChangeStatus(Status newStatus)
    {
        Status previousStatus = CurrentStatus;
        CurrentStatus = newStatus;
        foreach (ITrackableEventHandler handler in mHandlers.ToArray())
            handler.OnTrackableStateChanged(previousStatus, newStatus);
    }
}
