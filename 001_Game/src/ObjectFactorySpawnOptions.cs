/*
 * Collects spawn settings through chained setters that each return the same instance. Position and
 * rotation setters store a value and mark it as local or world space, and prespawn callbacks
 * accumulate for the caller to run later.
 */
using UnityEngine;
using System;

public class ObjectFactorySpawnOptions
{
	public Transform parent;
	
	/// <summary>
	/// Stays None until a setter chooses a space, so the default position is only marked, not
	/// applied.
	/// </summary>
	public ObjectFactorySpace positionSpace = ObjectFactorySpace.None;
	public Vector3 position = Vector3.zero;
	
	public ObjectFactorySpace scaleSpace = ObjectFactorySpace.None;
	public Vector3 scale = Vector3.one;
	
	public ObjectFactorySpace rotationSpace = ObjectFactorySpace.None;
	public Quaternion rotation = Quaternion.identity;
	
	/// <summary>
	/// Stays null until Prespawn is called; each call adds another handler rather than replacing
	/// one.
	/// </summary>
	public Action<ObjectFactoryInstance> prespawn;

	public ObjectFactorySpawnOptions Parent( Transform parent )
	{
		this.parent = parent;
		return this;
	}
	
	public ObjectFactorySpawnOptions LocalPosition( Vector3 position )
	{
		this.position = position;
		this.positionSpace = ObjectFactorySpace.Local;
		return this;
	}
	
	public ObjectFactorySpawnOptions LocalRotation( Quaternion rotation )
	{
		this.rotation = rotation;
		this.rotationSpace = ObjectFactorySpace.Local;
		return this;
	}
	
	public ObjectFactorySpawnOptions LocalScale( Vector3 scale )
	{
		this.scale = scale;
		this.scaleSpace = ObjectFactorySpace.Local;
		return this;
	}
	
	/// <summary>
	/// Shares the position field with LocalPosition, so whichever setter runs last decides both
	/// value and space.
	/// </summary>
	public ObjectFactorySpawnOptions Position( Vector3 position )
	{
		this.position = position;
		this.positionSpace = ObjectFactorySpace.World;
		return this;
	}
	
	public ObjectFactorySpawnOptions Rotation( Quaternion rotation )
	{
		this.rotation = rotation;
		this.rotationSpace = ObjectFactorySpace.World;
		return this;
	}
	
	/// <summary>
	/// Has no world-space form: it delegates to LocalScale, so scaleSpace becomes Local.
	/// </summary>
	public ObjectFactorySpawnOptions Scale( Vector3 scale )
	{
		return LocalScale( scale );
	}
	
	public ObjectFactorySpawnOptions Prespawn( Action<ObjectFactoryInstance> prespawnCallback )
	{
		this.prespawn += prespawnCallback;
		return this;
	}
}
