/*
 * Empty concrete subclass that gives BGRenderingAbstractBehaviour a non-abstract type to attach.
 */
using UnityEngine;

public class BGRenderingBehaviour : BGRenderingAbstractBehaviour
{
}
