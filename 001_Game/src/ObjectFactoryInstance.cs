using UnityEngine;
using System;


/// <summary>
/// An object factory instance represents an object spawned by an object factory, typically
/// a prototype.
/// </summary>
[AddComponentMenu("Periscope/Object Factory/Internal/Object Factory Instance")]
public class ObjectFactoryInstance : MonoBehaviour
{
    /// <summary> Age of this instance. </summary>
    [NonSerialized]
    public float age;

    /// <summary> Factory prototype we spawned from. </summary>
    [NonSerialized]
    public ObjectFactory.ObjectFactoryPrototype prototype;

    /// <summary> Category of the factory we spawned from. </summary>
    [NonSerialized]
    public int category;

    /// <summary> Instance count. </summary>
    [NonSerialized]
    public int count;

    /// <summary> Current pooling state of this instance. </summary>
    [NonSerialized]
    public ObjectInstanceState state = ObjectInstanceState.Pooled;

    /// <summary>
    /// Mark our age when we spawn so we can sort by age when we need to.
    /// </summary>
    private void OnEnable()
    {
        // The enable time acts as the age, so a smaller value means the instance was spawned
        // earlier.
        age = Time.time;
    }

    /// <summary>
    /// Mark our state as spawned
    /// </summary>
    private void OnSpawn()
    {
        state = ObjectInstanceState.Spawned;
    }

    /// <summary>
    /// Enact the recycle, actually putting the object into the pool.
    /// </summary>
    public void Recycle()
    {
        // A second recycle returns early, so recycle calls are safe to repeat.
        if (state == ObjectInstanceState.Pooled) return;

        state = ObjectInstanceState.Pooled;

        transform.parent = prototype.container;

        // Deactivation comes after the reparent and before the position reset, so OnDisable
        // handlers still see the object in its container.
        gameObject.SetActive(false);

        transform.localPosition = Vector3.zero;
    }
} 
