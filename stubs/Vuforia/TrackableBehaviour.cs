// Stand-in for Vuforia's TrackableBehaviour: something the AR tracker looks for (a marker, an image,
// a word...). The tracker (here: the player, through SetStatus) sets its status; every registered
// handler hears each change.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class TrackableBehaviour : MonoBehaviour
{
    public enum Status
    {
        UNKNOWN,
        NOT_FOUND,
        DETECTED,
        TRACKED
    }

    [NonSerialized] Status mStatus = Status.UNKNOWN;
    [NonSerialized] List<ITrackableEventHandler> mHandlers = new List<ITrackableEventHandler>();

    public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
    {
        mHandlers.Add(trackableEventHandler);
    }

    // The tracker's report: the trackable now has status s. Handlers hear (previous, new) when it changed.
    public void SetStatus(Status s)
    {
        Status previous = mStatus;
        mStatus = s;
        if (previous == s)
            return;
        StandInEngine.Report(() =>
        {
            foreach (ITrackableEventHandler handler in mHandlers.ToArray())
                handler.OnTrackableStateChanged(previous, s);
        });
    }
}
