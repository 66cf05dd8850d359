/*
 * Empty concrete marker type that ArTrackable and the component factory both use.
 */
using UnityEngine;

public class MarkerBehaviour : MarkerAbstractBehaviour
{
}
