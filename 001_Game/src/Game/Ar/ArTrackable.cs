/*
 * Tracks at most one marker at a time across all instances. The first marker whose tracker reports
 * DETECTED or TRACKED claims the static slot, shows its child renderers and colliders, and raises
 * its own Found event and then the static InstanceFound event. Other markers found in the meantime
 * are ignored. Only the claiming marker can release the slot, which hides its children and raises
 * Lost and then InstanceLost. Callers set a separate static interaction marker, announced through
 * InteractionChanged.
 */
using UnityEngine;

namespace Game.Ar
{
	[RequireComponent(typeof(MarkerBehaviour))]
	public class ArTrackable : MonoBehaviour, ITrackableEventHandler
	{
		public static event TrackableHandler InstanceFound;
		public static event TrackableHandler InstanceLost;
		
		public static event TrackableHandler InteractionChanged;
		
		private static MarkerBehaviour _Tracked;
		private static MarkerBehaviour _Interaction;
		
		public static MarkerBehaviour CurrentMarker { get { return _Tracked; } }
		/// <summary>
		/// -1 means no marker is tracked; InteractionMarkerId uses the same convention.
		/// </summary>
		public static int CurrentMarkerId { get { return _Tracked == null ? -1 : _Tracked.Marker.MarkerID; } }

		public static MarkerBehaviour InteractionMarker { get { return _Interaction; } }
		public static int InteractionMarkerId { get { return _Interaction == null ? -1 : _Interaction.Marker.MarkerID; } }
		
		public event TrackableHandler Found;
		public event TrackableHandler Lost;
		
		private MarkerBehaviour _markerBehaviour;
		
		private void Awake()
		{
			_markerBehaviour = GetComponent<MarkerBehaviour>();

			// Children start hidden and inert, so nothing shows or collides before the marker is
			// first found.
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>();
			Collider[] colliderComponents = GetComponentsInChildren<Collider>();
			
			foreach (Renderer component in rendererComponents)
			{
				component.enabled = false;
			}

			foreach (Collider component in colliderComponents)
			{
				component.enabled = false;
			}
			
			_markerBehaviour.RegisterTrackableEventHandler( this );
        }

		#region ITrackableEventHandler

		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus)
		{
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

		#endregion // ITrackableEventHandler
		
		private void OnTrackingFound()
		{
			// While any marker holds the slot, this one included, a repeated found report does
			// nothing.
			if (_Tracked != null)
			{
				return;
			}
			
			_Tracked = _markerBehaviour;			

			// Enable rendering:
			foreach (Renderer component in GetComponentsInChildren<Renderer>())
			{
				component.enabled = true;
			}

			// Enable colliders:
			foreach (Collider component in GetComponentsInChildren<Collider>())
			{
				component.enabled = true;
			}
			
			if ( Found != null )
				Found( _markerBehaviour );
			
			if ( InstanceFound != null )
				InstanceFound( _markerBehaviour );
		}

		private void OnTrackingLost() 
		{
			// A lost report from a marker that never claimed the slot must not clear another
			// marker's claim.
			if (_Tracked != _markerBehaviour)
			{
				return;
			}
			
			_Tracked = null;
			
			// Disable rendering:
			foreach (Renderer component in GetComponentsInChildren<Renderer>())
			{
				component.enabled = false;
			}

			// Disable colliders:
			foreach (Collider component in GetComponentsInChildren<Collider>())
			{
				component.enabled = false;
			}

			if ( Lost != null )
				Lost( _markerBehaviour );
			
			if ( InstanceLost != null )
				InstanceLost( _markerBehaviour );
		}
		
		public static void SetInteractionMarker(MarkerBehaviour marker)
		{
			if (marker == null)
			{
				// Clearing when nothing is set raises no event; clearing a set marker raises
				// InteractionChanged with null.
				if (InteractionMarkerId != -1)
				{
					_Interaction = null;
					if (InteractionChanged != null)
					{
						InteractionChanged(marker);
					}
				}
				return;
			}
			
			_Interaction = marker;
			if (InteractionChanged != null)
			{
				InteractionChanged(marker);
			}
		}
	}
}
