/*
 * Empty concrete subclass that the component factory adds for virtual buttons.
 */
using UnityEngine;

public class VirtualButtonBehaviour : VirtualButtonAbstractBehaviour
{
}
