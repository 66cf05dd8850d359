/*
 * Empty concrete subclass that gives MultiTargetAbstractBehaviour a type the component factory can
 * add.
 */
using UnityEngine;

public class MultiTargetBehaviour : MultiTargetAbstractBehaviour
{
}
