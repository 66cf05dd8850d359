// Stand-in for Vuforia's MarkerAbstractBehaviour: a frame marker, known by its id (scene data: mMarkerID).
using UnityEngine;

public abstract class MarkerAbstractBehaviour : TrackableBehaviour
{
    [SerializeField] protected int mMarkerID;

    public Marker Marker
    {
        get { return new FrameMarker(this); }
    }

    sealed class FrameMarker : Marker
    {
        readonly MarkerAbstractBehaviour mBehaviour;

        public FrameMarker(MarkerAbstractBehaviour behaviour)
        {
            mBehaviour = behaviour;
        }

        public int MarkerID
        {
            get { return mBehaviour.mMarkerID; }
        }
    }
}
