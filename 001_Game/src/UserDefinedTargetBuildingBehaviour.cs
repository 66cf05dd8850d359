/*
 * Empty concrete subclass that gives UserDefinedTargetBuildingAbstractBehaviour a non-abstract
 * type to attach.
 */
using UnityEngine;


public class UserDefinedTargetBuildingBehaviour : UserDefinedTargetBuildingAbstractBehaviour
{
}
