using UnityEngine;

/// <summary>
/// Both members are empty stubs: Spawn always returns null and Recycle does nothing.
/// </summary>
[AddComponentMenu("Periscope/Object Registry")]
public class ObjectRegistry : MonoBehaviour {

    /// <summary>
    /// ObjectRegistry.Spawn
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject Spawn( string name )
    {
        return null;
    }

    /// <summary>
    /// ObjectRegistry.Recycle
    /// </summary>
    /// <param name="go"></param>
    public static void Recycle( GameObject go )
    { 
    }
}
