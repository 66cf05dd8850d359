// Stand-in for Vuforia's ITrackableEventHandler: what a TrackableBehaviour tells of its status changes.
public interface ITrackableEventHandler
{
    void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}
