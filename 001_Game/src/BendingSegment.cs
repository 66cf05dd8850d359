/*
 * Serializable data holders with no behaviour of their own: BendingSegment pairs a first and last
 * Transform with bending limits and internal working state, and NonAffectedJoints pairs one joint
 * with an effect weight.
 */
using System;
using UnityEngine;

[Serializable]
public class BendingSegment
{
	public Transform firstTransform;
	public Transform lastTransform;
	public float bendingMultiplier = 0.6f;
	public float maxAngleDifference = 30;
	public float maxBendingAngle = 80;
	public float thresholdAngleDifference;
	public float responsiveness = 5;

	internal float angleH;
	internal float angleV;
	internal Vector3 dirUp;
	internal Vector3 referenceLookDir;
	internal Vector3 referenceUpDir;
	internal int chainLength;
	internal Quaternion[] origRotations;
}

[Serializable]
public class NonAffectedJoints
{
	public Transform joint;
	public float effect;
}
