using UnityEngine;

namespace Game.Ar
{
    /// <summary>
    /// Event handler for tracking events.
    /// </summary>
    /// <param name="marker">Marker that triggered the event.</param>
    public delegate void TrackableHandler( MarkerBehaviour marker );
}
