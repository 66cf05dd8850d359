/*
 * Empty concrete subclass that gives TextRecoAbstractBehaviour a non-abstract type to attach.
 */
using UnityEngine;

public class TextRecoBehaviour : TextRecoAbstractBehaviour
{
}
