using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ObjectFactory class that spawns and pools GameObjects.
/// </summary>
[AddComponentMenu("Periscope/Object Factory/Object Factory")]
public class ObjectFactory : MonoBehaviour
{
    /// <summary>
    /// Serializable class that stores information about an instantiable ObjectFactory object.
    /// </summary>
    [Serializable]
    public class ObjectFactoryPrototype
    {
        /// <summary> Target GameObject to Spawn. </summary>
        public GameObject gameObject; 

        /// <summary> Assigned category, stored as an index into ObjectFactory.categories. </summary>
        public int category;

        /// <summary> Specify a number of objects to spawn & cache before anything actually happens </summary>
        public int prespawn;

        /// <summary> Some objects are mistakenly setup to be deactivated by default - this makes sure they are active before mark them as pooled </summary>
        public bool livePrespawn;

        /// <summary> Message to send to prototypes when they are spawned (technically, they will no longer be a prototype). </summary>
        public string spawnMessage;

        /// <summary> Message to send to instances when they are recycled. </summary>
        public string recycleMessage;

        /// <summary> Maximum number of instances allowed. </summary>
        public int maxCount = 0;

        /// <summary> Behaviour for when maximum instances reached. </summary>
        public MaxCountBehaviour maxCountBehaviour = MaxCountBehaviour.IgnoreMaxCount;

        /// <summary> Last spawned time. </summary>
        [NonSerialized]
        public float lastSpawn;

        /// <summary> Object pool container object. </summary>
        [NonSerialized]
        public Transform container;

        /// <summary>
        /// Create new prototype data.
        /// </summary>
        public ObjectFactoryPrototype( GameObject newGameObject )
        {
            // Only the GameObject is set here, so category stays 0 and spawn and recycle messages
            // stay null until set elsewhere.
            gameObject = newGameObject;
        }

        /// <summary>
        /// Create new prototype data.
        /// </summary>
        public ObjectFactoryPrototype( GameObject newGameObject, int newCategory )
        {
            gameObject = newGameObject;
            category = newCategory;
        }

        /// <summary> Retrieve the GameObject's name. </summary>
        public string name
        {
            // A destroyed prototype reads as an empty name, which makes it fall back to the
            // empty-string pool key.
            get { return (gameObject == null ? string.Empty : gameObject.name ); }
        } 
    }

    /// <summary>
    /// Maximum count behaviour.
    /// </summary>
    public enum MaxCountBehaviour
    {
        /// <summary> Ignore the max count entirely. </summary>
        IgnoreMaxCount = 0,

        /// <summary> Recycle the object spawned the longest ago when we're at maximum. </summary>
        RecycleOldest,

        /// <summary> Recycle the object spawned most recently when we're at maximum. </summary>
        RecycleYoungest,

        /// <summary> Stop spawning objects when we reach maximum. </summary>
        StopSpawning,
    }

    /// <summary>
    /// Serializable class that stores information about a proxy used to register object prototypes.
    /// </summary>
    [Serializable]
    public class ObjectProxy
    {
        /// <summary> String identifier used to name this proxy. </summary>
        public string name;

        /// <summary> A list of object prototype identifiers. </summary>
        public List<string> factoryPrototypes;

        /// <summary>
        /// Retrieves a random prototype.
        /// </summary>
        public string RandomPrototype()
        {
            // Range with int arguments excludes the upper bound, so any index from 0 to Count - 1
            // can be picked; an empty list throws here.
            return factoryPrototypes[UnityEngine.Random.Range(0, factoryPrototypes.Count) ];
        }
    }

    /// <summary> Categories each object prototype can be assigned to. Maximum: 32. </summary>
    public List<string> categories;

    /// <summary> List of proxies containing lists of prototype identifiers. </summary>
    public List<ObjectProxy> objectProxies;

    /// <summary> Indicates whether or not the application is closing. </summary>
    static private bool appClosing = false;

    /// <summary> Current ObjectFactory instance. </summary>
    static private ObjectFactory instance = null;

    /// <summary> Access to spawning options. </summary>
    static public ObjectFactorySpawnOptions Options
    {
        // Each read returns a new options object, so changes to one read never carry over to the
        // next.
        get { return new ObjectFactorySpawnOptions(); }
    }

    /// <summary> Access to ObjectFactory instance. </summary>
    static public ObjectFactory Instance
    {
        get
        {
            // The first access creates the factory on demand, either from a Resources prefab or as
            // a bare GameObject.
            if( instance == null ) Validate();

            return instance;
        }
    }

    /// <summary> Prototype container. </summary>
    static private Dictionary<string, ObjectFactoryPrototype> prototypes;

    /// <summary> Prototype container. </summary>
    static public Dictionary<string, ObjectFactoryPrototype> Prototypes
    {
        get { return prototypes; }
    }

    /// <summary> Pools live here. </summary>
    static private Dictionary<string, List<ObjectFactoryInstance>> pool;

    /// <summary>
    /// Pool access.
    /// </summary>
    static public Dictionary<string, List<ObjectFactoryInstance>> Pool
    {
        get { return pool; }
    }

    /// <summary> Recycle license. </summary>
    static private int timedRecycleLicense = 0;

    /// <summary> Actively tracked timed recyclers. </summary>
    static private Dictionary<GameObject, int> timedRecyclers;
    
    /// <summary> Local registry of object proxies. </summary>
    static private List<ObjectProxy> proxies;

    /// <summary> Register all prototypes here. </summary>
    public List<ObjectFactoryPrototype> factoryPrototypes;
    

    //****************************************** VALIDATION **********************************//
    //
    // These methods validate the ObjectFactory instance, ensure that the prototypes are set up properly,
    // and take some cleanup measures to keep things sane.
    //
    // ***************************************************************************************//

    /// <summary>
    /// Check to see if our Instance is viable.
    /// </summary>
    static public bool Validate()
    {
        // Periscope is closing.
        if( appClosing )
        {
            // Once quitting has begun no new factory is created, so objects are not spawned during
            // teardown.
            return false;
        }

        // Return true if we already have an instance.
        if( instance != null )
        {
            return true;
        }

        // Try loading an existing prefab.
        ObjectFactory newInstance = Resources.Load("ObjectFactory", typeof(ObjectFactory)) as ObjectFactory;
        // A prefab named "ObjectFactory" under Resources takes priority, so its prototypes and
        // categories are used when it exists.
        if( newInstance != null )
        {
            instance = Instantiate(newInstance) as ObjectFactory;
        }

        // Create a default instance
        if( instance == null )
        {
            // A bare factory has no prototypes registered, so only GameObject-based spawns
            // register their own.
            GameObject container = new GameObject("ObjectFactory (Dynamic)");
            instance = container.AddComponent<ObjectFactory>();
            print("!");
        }

        // If we STILL don't have an instance, bail out.
        if( instance == null )
        {
            return false;
        }

        // Otherwise, all is well
        return true;
    }


    //**************************************** STATIC METHODS ********************************//
    //
    // No object instance is required to access these methods - they operate on the ObjectFactory
    // instance and can simply be called.
    //
    // ***************************************************************************************//


    /// <summary>
    /// Retrieve all prototype object names in a category.
    /// </summary>
    static public List<string> GetCategoryObjects( string categoryName )
    {
        List<string> prototypesInCategory = new List<string>();

        // FindIndex gives -1 for an unknown name, and no prototype has category -1 unless one is
        // set that way, so the list comes back empty.
        int categoryIndex = Instance.categories.FindIndex(  ( string category ) => category == categoryName );

        foreach( var prototype in Prototypes )
        {
            if( prototype.Value.category == categoryIndex )
            {
                prototypesInCategory.Add(prototype.Key);
            }
        }

        return prototypesInCategory;
    }


    /// <summary>
    /// Simple test for object pool.
    /// </summary>
    static public bool IsInstance( GameObject testObject )
    {
        // This also counts a parent whose child is pooled, not only the pooled object itself.
        return testObject.GetComponentInChildren<ObjectFactoryInstance>() != null;
    }

    static public int SortByAge( ObjectFactoryInstance a, ObjectFactoryInstance b )
    {
        // Older instances have a smaller enable time and sort first. For example, ages 2.0 and 5.5
        // order as 2.0 then 5.5, so index 0 is the oldest.
        float sort = a.age - b.age;

        if( sort > 0 )
        {
            return 1;
        }
        else if( sort < 0 )
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Spawn a prototype instance from an identifier.
    /// </summary>
    static private ObjectFactoryInstance ColdSpawn( string prototypeName )
    {
        // No prototype by that name.
        if( !prototypes.ContainsKey(prototypeName) )
        {
            return null;
        }

        // The clone is made from the prototype as it stands now, so it inherits whatever active
        // state the prototype has at this moment.
        GameObject instanceObject = (GameObject)Instantiate( prototypes[prototypeName].gameObject );
        ObjectFactoryInstance instance = instanceObject.AddComponent<ObjectFactoryInstance>();

        // The clone starts inactive and Pooled, so it sits in the pool until a Spawn activates it.
        instanceObject.SetActive(false);

        // Set up instance details.
        instance.prototype = prototypes[prototypeName];
        // The container exists only for prototypes registered in Awake, so other prototypes get a
        // null parent and sit at the scene root.
        instanceObject.transform.parent     = prototypes[prototypeName].container;
        instanceObject.transform.position   = Vector3.zero;

        // Add instance to pool.
        pool[prototypeName].Add(instance);
        // count is the list size at insertion, so the first pooled clone gets 1, the second gets
        // 2, and so on.
        instance.count = pool[prototypeName].Count;

        // Update name.
        instanceObject.name = prototypeName + " [ Pooled: " + pool[prototypeName].Count + " ]";

        return instance;
    }

    /// <summary>
    /// Core of spawning process; finds an object and marks it as spawned, no transformation yet.
    /// </summary>
    static private ObjectFactoryInstance SpawnBase( ObjectFactoryPrototype prototype )
    {
        // Validate comes first so the instance and the static dictionaries exist before the pool
        // is used.
        Validate();

        // Object passed in is null.
        if (prototype == null)
        {
            return null;
        }

        ObjectFactoryInstance instance = null;

        // Make sure we have a pool and stuff
        if (!pool.ContainsKey(prototype.name))
        {
            pool.Add(prototype.name, new List<ObjectFactoryInstance>());
        }

        // Get rid of null instances first
        pool[prototype.name].RemoveAll((ObjectFactoryInstance s) => s == null);

        // Try to find a pooled instance of this prototype first
        instance = pool[prototype.name].Find(s => s.state == ObjectInstanceState.Pooled && s.prototype == prototype);

        // We didn't find a pooled instance
        if (instance == null)
        {
            // See if we've reached max count
            bool hitMaxCount = prototype.maxCount <= pool[prototype.name].Count;

            // If we didn't hit max count, or if we don't care about it
            if (!hitMaxCount || prototype.maxCountBehaviour == MaxCountBehaviour.IgnoreMaxCount)
            {
                // The default maxCount of 0 means the limit is hit at once, so only IgnoreMaxCount
                // lets a pool grow from zero.
                instance = ColdSpawn(prototype.name);
            }

            // Hit max count
            else if (hitMaxCount)
            {
                if (prototype.maxCountBehaviour == MaxCountBehaviour.StopSpawning)
                {
                    return null;
                }

                // Sorting reorders the shared pool list in place, so list order after this point
                // reflects age and not creation order.
                pool[prototype.name].Sort(ObjectFactory.SortByAge);

                // Recycle the oldest member for this pool
                if (prototype.maxCountBehaviour == MaxCountBehaviour.RecycleOldest)
                {
                    // The reused instance is still Spawned; it is handed out again without being
                    // recycled first.
                    instance = pool[prototype.name][0];
                }

                // Recycle the youngest member for this pool
                else if (prototype.maxCountBehaviour == MaxCountBehaviour.RecycleYoungest)
                {
                    instance = pool[prototype.name][pool[prototype.name].Count - 1];
                }
            }
        }

        if (instance == null)
        {
            return null;
        }

        // The object is deactivated so that the caller's SetActive(true) fires OnEnable again and
        // refreshes its age.
        instance.gameObject.SetActive(false);

        instance.transform.parent = prototype.container;

        instance.category = prototype.category;

        return instance;
    }

    /// <summary>
    /// The core of the spawning process. Given a prototype, the appropriate model is selected
    /// and set to the correct hierarchical state for spawning, but is still not marked as active.
    /// 
    /// This method could use some breaking up, but it gets the job done. Modify at your own risk!
    /// </summary>
    static private ObjectFactoryInstance SpawnBase( GameObject prototypeGameObject )
    {
        if( prototypeGameObject == null )
        {
            return null;
        }

        // Attempt to retrieve the prototype from the hash first.

        ObjectFactoryPrototype newPrototype=null;
        // The dictionary is created lazily so a GameObject-based spawn works even before any Awake
        // has run.
        if (prototypes == null) prototypes = new Dictionary<string, ObjectFactoryPrototype>();
        foreach( var prototype in prototypes )
        {
            // Match found.
            if( prototype.Value.gameObject == prototypeGameObject )
            {
                // Prototypes are matched by object reference, not by name, so separate prefabs
                // that share a name are told apart here.
                return SpawnBase( prototype.Value );
            }
        }

        // Otherwise, instantiate a new Prototype from the passed in game object and save it for later use.
        newPrototype = new ObjectFactoryPrototype( prototypeGameObject ); 

        // instance here is the static factory field, so it must exist before the list is added to.
        if (!Validate()) return null;
        if (instance.factoryPrototypes ==null)
        		instance.factoryPrototypes = new List<ObjectFactoryPrototype>();
        instance.factoryPrototypes.Add( newPrototype );
        // A different prototype with the same name is replaced, so the name spawns this one.
        prototypes[ prototypeGameObject.name ] = newPrototype;

        return SpawnBase( newPrototype );
    }

    /// <summary>
    /// The core of the spawning process. Given a prototype, the appropriate model is selected
    /// and set to the correct hierarchical state for spawning, but is still not marked as active.
    /// 
    /// This method could use some breaking up, but it gets the job done. Modify at your own risk!
    /// </summary>
    static private ObjectFactoryInstance SpawnBase( string prototypeName )
    {
        // Proxy names are checked before prototype names, so a proxy hides any prototype with the
        // same name.
        if( proxies != null )
        {
            ObjectProxy p = proxies.Find( item => item.name == prototypeName ); 

            if( p != null )
            {
                // A proxy entry may itself name a proxy, which is resolved again by this same
                // lookup.
                return SpawnBase( p.RandomPrototype() );
            }
        }

        // Object doesn't exist
        if (!Validate() || !pool.ContainsKey( prototypeName ) || !prototypes.ContainsKey( prototypeName ) || string.IsNullOrEmpty( prototypeName ) )
        {
            return null;
        }
        
        // Retrieve Prototype
        ObjectFactoryPrototype prototype = prototypes[prototypeName];
        
        return SpawnBase( prototype );
    }

    /// <summary>
    /// Spawn a prototype gameobject from the pool by name.
    /// </summary>
    /// <param name="prototypeName"> Name of prototype to spawn. </param>
    static public GameObject Spawn( string prototypeName, ObjectFactorySpawnOptions options )
    {
        ObjectFactoryInstance instance = SpawnBase( prototypeName );

        if( instance == null )
        {
            return null;
        }

        // Seting options
        if( options != null )
        {
            // A null options.parent detaches the instance from its pool container.
            instance.transform.parent = options.parent;

            if( options.positionSpace == ObjectFactorySpace.World )
            {
                instance.transform.position = options.position;
            }

            if( options.positionSpace == ObjectFactorySpace.Local )
            {
                instance.transform.localPosition = options.position;
            }

            if( options.rotationSpace == ObjectFactorySpace.World )
            {
                instance.transform.rotation = options.rotation;
            }

            if( options.rotationSpace == ObjectFactorySpace.Local )
            {
                instance.transform.localRotation = options.rotation;
            }

            // Scale is applied only when rotationSpace is Local; positionSpace and any scale-space
            // setting are not consulted.
            if( options.rotationSpace == ObjectFactorySpace.Local )
            {
                instance.transform.localScale = options.scale;
            }
        }

        // Activate GameObject
        instance.gameObject.SetActive(true);

        // Prespawn!
        if( options != null && options.prespawn != null )
        {
            // The callback runs after activation but before the spawn messages, so it can prepare
            // state that OnSpawn will see.
            options.prespawn(instance);
        }

        // Alert our instance's GameObject that we've spawned, if necessary.
        if( !string.IsNullOrEmpty( instance.prototype.spawnMessage ) )
        {
            // BroadcastMessage requires a receiver, so a mismatched spawnMessage raises a
            // Unity error.
            instance.gameObject.BroadcastMessage( instance.prototype.spawnMessage );
        }

        // OnSpawn is what marks the instance as Spawned, so a spawn that skips this message leaves
        // the object counted as Pooled.
        instance.BroadcastMessage( "OnSpawn", SendMessageOptions.DontRequireReceiver );

        // Spawn prototype here!
        return instance.gameObject;
    }

    /// <summary>
    /// Spawn a prototype with default placement.
    /// </summary>
    static public GameObject Spawn( string prototypeName )
    {
        ObjectFactoryInstance instance = SpawnBase( prototypeName );

        if( instance == null )
        {
            return null;
        }

        // Placement

        instance.transform.position     = instance.prototype.gameObject.transform.position;
        // World transform values are copied from the prototype, so its scene placement becomes the
        // default placement.
        instance.transform.rotation     = instance.prototype.gameObject.transform.rotation;
        instance.transform.localScale   = instance.prototype.gameObject.transform.localScale;

        // Activate
        instance.gameObject.SetActive(true);

        // Alert our instance's GameObject that we've spawned, if necessary.
        if( !string.IsNullOrEmpty( instance.prototype.spawnMessage ) )
        {
            instance.gameObject.BroadcastMessage( instance.prototype.spawnMessage );
        }

        instance.BroadcastMessage( "OnSpawn", SendMessageOptions.DontRequireReceiver );

        // Spawn prototype here!
        return instance.gameObject;
    }

    /// <summary>
    /// Spawn a prototype from a GameObject with default placement.
    /// </summary>
    static public GameObject Spawn( GameObject prototypeGameObject)
    {
        ObjectFactoryInstance instance = SpawnBase( prototypeGameObject );

        if( instance == null )
        {
            return null;
        }

        // Placement
        instance.transform.position     = instance.prototype.gameObject.transform.position;
        instance.transform.rotation     = instance.prototype.gameObject.transform.rotation;
        instance.transform.localScale   = instance.prototype.gameObject.transform.localScale;

        // Activate
        instance.gameObject.SetActive( true );

        // Alert our instance's GameObject that we've spawned, if necessary.
        if (!string.IsNullOrEmpty(instance.prototype.spawnMessage))
        {
            instance.gameObject.BroadcastMessage(instance.prototype.spawnMessage);
        }

        instance.BroadcastMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);

        // Spawn prototype here!
        return instance.gameObject;
    }

    /// <summary>
    /// Spawn a prototype at a particular position.
    /// </summary>
    /// <param name="prototypeName"> Prototype name. </param>
    /// <param name="position"> Position to place instance. </param>
    static public GameObject Spawn( string prototypeName, Vector3 position )
    {
        ObjectFactoryInstance instance = SpawnBase( prototypeName );

        if( instance == null )
        {
            return null;
        }

        // Placement

        instance.transform.position = position;

        // Activate
        instance.gameObject.SetActive(true);

        // Alert our instance's GameObject that we've spawned, if necessary.
        if( !string.IsNullOrEmpty( instance.prototype.spawnMessage ) )
        {
            instance.gameObject.BroadcastMessage( instance.prototype.spawnMessage );
        }

        instance.BroadcastMessage( "OnSpawn", SendMessageOptions.DontRequireReceiver );

        // Spawn prototype here!
        return instance.gameObject;
    }

    /// <summary>
    /// Spawn a prototype at a particular position, also specifying a rotation.
    /// </summary>
    static public GameObject Spawn( string prototypeName, Vector3 position, Quaternion rotation )
    {
        ObjectFactoryInstance instance = SpawnBase( prototypeName );

        if( instance == null )
        {
            return null;
        }

        // Placement

        instance.transform.position     = position;
        instance.transform.rotation     = rotation;

        // Activate

        instance.gameObject.SetActive(true);

        // Alert our instance's GameObject that we've spawned, if necessary.
        if( !string.IsNullOrEmpty( instance.prototype.spawnMessage ) )
        {
            instance.gameObject.BroadcastMessage( instance.prototype.spawnMessage );
        }

        instance.BroadcastMessage( "OnSpawn", SendMessageOptions.DontRequireReceiver );

        // Spawn prototype here!
        return instance.gameObject;
    }

    /// <summary>
    /// Spawn a prototype at a particular position, also specifying a rotation and parent.
    /// </summary>
    static public GameObject Spawn( string prototypeName, Vector3 position, Quaternion rotation, Transform parent )
    {
        ObjectFactoryInstance instance = SpawnBase( prototypeName );

        if( instance == null )
        {
            return null;
        }

        // Placement

        instance.transform.position     = position;
        instance.transform.rotation     = rotation;
        // The parent is assigned after position and rotation, and Unity keeps world pose when
        // reparenting, so the given values hold.
        instance.transform.parent       = parent;

        // Activate

        instance.gameObject.SetActive(true);

        // Alert our instance's GameObject that we've spawned, if necessary.
        if( !string.IsNullOrEmpty( instance.prototype.spawnMessage ) )
        {
            instance.gameObject.BroadcastMessage( instance.prototype.spawnMessage );
        }

        instance.BroadcastMessage( "OnSpawn", SendMessageOptions.DontRequireReceiver );
        // Spawn prototype here!
        return instance.gameObject;
    }

    /// <summary>
    /// Spawn a prototype at a particular position, also specifying a rotation and scale.
    /// </summary>
    static public GameObject Spawn( string prototypeName, Vector3 position, Quaternion rotation, Vector3 scale )
    {
        ObjectFactoryInstance instance = SpawnBase( prototypeName );

        if( instance == null )
        {
            return null;
        }

        // Placement

        instance.transform.position     = position;
        instance.transform.rotation     = rotation;
        instance.transform.localScale   = scale;

        // Activate

        instance.gameObject.SetActive(true);

        // Alert our instance's GameObject that we've spawned, if necessary.
        if( !string.IsNullOrEmpty( instance.prototype.spawnMessage ) )
        {
            instance.gameObject.BroadcastMessage( instance.prototype.spawnMessage );
        }

        instance.BroadcastMessage( "OnSpawn", SendMessageOptions.DontRequireReceiver );

        // Spawn prototype here!
        return instance.gameObject;
    }

    /// <summary>
    /// Recycle all active objects with the given name.
    /// </summary>
    static public int RecycleAll( string prototypeName )
    {
        if (pool == null) {
            return 0;
        }

        int count = 0;

        if( pool.ContainsKey( prototypeName ) )
        {
            // Destroyed entries are removed first so that reading .gameObject does not throw on
            // them.
            pool[ prototypeName ].RemoveAll( (ObjectFactoryInstance f) => f == null );

            foreach( ObjectFactoryInstance instance in pool[ prototypeName ] )
            {
                Recycle( instance.gameObject );
                count++;
            }

            // The return value is the whole pool size, including objects that were already pooled,
            // not the loop count.
            return pool[prototypeName].Count;
        }

        Debug.LogWarning( string.Format( "'{0}' doesn't exist", prototypeName ) );

        return 0;
    }

    /// <summary>
    /// Recycle all active objects in the given category.
    /// </summary>
    static public int RecycleAllInCategory( string categoryName )
    {
        if( pool == null )
        {
            return 0;
        }

        // This reads the static instance field directly and is not lazily created, so it throws if
        // no factory exists yet.
        int categoryIndex = instance.categories.FindIndex(  (string s) => s == categoryName );
        
        if( categoryIndex < 0 )
        { 
            Debug.LogWarning(string.Format("Category '{0}' does not exist", categoryName));
            return 0;
        }

        List<ObjectFactoryInstance> recycleList = new List<ObjectFactoryInstance>();

        foreach( var pair in pool )
        {
            // Instances from every pool are matched, including ones already pooled; Recycle skips
            // those at no cost.
            recycleList.AddRange( pair.Value.FindAll( (ObjectFactoryInstance s) => s.category == categoryIndex) );
        }
        
        recycleList.RemoveAll( (ObjectFactoryInstance categoryInstance) => categoryInstance == null );
        
        foreach( ObjectFactoryInstance instance in recycleList )
        {
            Recycle( instance.gameObject );
        }

        return recycleList.Count; 
    }

    /// <summary>
    /// Recycle ALL ACTIVE objects.
    /// </summary>
    static public void RecycleAll()
    {
        if( pool == null )
        {
             return;
        }

        foreach( var pair in pool )
        {
            // Destroyed entries are removed first so that reading .gameObject does not throw on
            // them.
            pair.Value.RemoveAll( (ObjectFactoryInstance f) => f == null );

            foreach( ObjectFactoryInstance instance in pair.Value )
            {
                Recycle( instance.gameObject );
            }
        }
    }

    /// <summary>
    /// Recycle all GameObjects that have a pooled GameObject child.
    /// </summary>
    static public void Recycle( GameObject recycleObject )
    {
        if( recycleObject == null )
        {
            return;
        }

        // Erase this object from the pool

        if( timedRecyclers != null && timedRecyclers.ContainsKey( recycleObject ) )
        {
            timedRecyclers.Remove( recycleObject );
        }

        recycleObject.BroadcastMessage("OnRecycle", SendMessageOptions.DontRequireReceiver );

        ObjectFactoryInstance[] instances = recycleObject.GetComponentsInChildren<ObjectFactoryInstance>(true);

        if( instances.Length > 0 )
        {
            for( int i = 0; i < instances.Length; i++ )
            {
                instances[i].Recycle();
            }
        }
        else
        {
            // An object that was never pooled is destroyed instead of kept.
            Destroy(recycleObject);
        }
    }

    /// <summary>
    /// Recycle a GameObject in a set amount of time.
    /// </summary>
    static public void Recycle( GameObject recycleObject, float time )
    {
        // A time of zero or less, or a null object, recycles at once.
        if( time > 0 && recycleObject != null )
        {
            instance.TimedRecycle( recycleObject, time );
        }
        else
        {
            Recycle( recycleObject );
        }
    }

    /// <summary>
    /// Remove null prototypes and null pooled objects from the cache.
    /// </summary>
    private void Clean()
    {
        List<string> nullPrototypes = new List<string>();

        if (prototypes != null)
        {
            foreach (var pair in prototypes)
            {
                // Add Empty NullReferences to remove list
                if (pair.Value.gameObject == null)
                {
                    nullPrototypes.Add(pair.Key);
                }
            }

            foreach (string nullPrototypeKey in nullPrototypes)
            {
                prototypes.Remove(nullPrototypeKey);
            }
        }

        nullPrototypes.Clear();

        if( pool != null )
        {
            foreach( var pair in pool )
            {
                // Add Empty NullReferences to remove list
                pair.Value.RemoveAll( ( ObjectFactoryInstance s ) => s == null );

                // Empty pools are dropped as well, so they are rebuilt on demand by SpawnBase.
                if( pair.Value.Count == 0 )
                {
                    nullPrototypes.Add( pair.Key );
                }
            }

            foreach( string poolKey in nullPrototypes )
            {
                pool.Remove( poolKey );
            }
        }
    }

    /// <summary> Destroy the GameObject of a pooled instance. </summary>
    private void DestroyPool( ObjectFactoryInstance factoryInstance )
    {
        if( factoryInstance != null )
        {
            GameObject.Destroy( factoryInstance.gameObject );
        }
    }

    //**************************************** MONO BEHAVIOUR *********************************//
    //
    // Classic MonoBehaviour methods are defined here.
    //
    // ***************************************************************************************//

    /// <summary>
    /// Supress instantiations of ObjectFactory when quitting the Unity app
    /// </summary>
    private void OnApplicationQuit()
    {
        appClosing = true;
    }

    /// <summary>
    /// Deinitialize instance, if this is the current instance.
    /// </summary>
    private void OnDisable()
    {
        // enabled is already false during OnDisable, so this branch never runs.
        if( enabled )
        {
            if( instance == this )
            {
                instance = null;
                Clean();
            }
        }
    }

    /// <summary>
    /// Initialize the ObjectFactory if this is the first instance.
    /// </summary>
    private void Awake()
    {
        if( instance == null )
        {
            instance = this;
            Clean();
        }
        if( prototypes == null ) prototypes = new Dictionary<string, ObjectFactory.ObjectFactoryPrototype>();
        if( factoryPrototypes == null ) factoryPrototypes = new List<ObjectFactoryPrototype>();

        foreach( ObjectFactoryPrototype prototype in factoryPrototypes )
        {
            // The first prototype with a given name wins, and later duplicates are skipped without
            // any warning.
            if( prototype.gameObject == null || prototypes.ContainsKey( prototype.gameObject.name ) )
            {
                continue;
            }
            
            prototypes.Add(prototype.gameObject.name, prototype);

            prototype.container = new GameObject( "Container: " + prototype.gameObject.name ).transform;
            prototype.container.parent = transform;
        }

        //pooling happens here
        if( pool == null ) pool = new Dictionary<string, List<ObjectFactoryInstance>>();

        foreach( KeyValuePair<string, ObjectFactoryPrototype> pair in prototypes )
        {
            if( pool.ContainsKey( pair.Key ) ) continue;

            ObjectFactoryPrototype proto = pair.Value;

            pool.Add( pair.Key, new List<ObjectFactoryInstance>() );

            for( int count = 0; count < proto.prespawn; count++ )
            {
                // The prototype is still active here, so each clone is live until ColdSpawn
                // deactivates it; livePrespawn turns it back on.
                ObjectFactoryInstance newInstance = ColdSpawn( proto.gameObject.name );

                if( proto.livePrespawn )
                {
                    newInstance.gameObject.SetActive( true );
                }
            }

            // Deactivate the object after it spans
            if( proto.gameObject.activeSelf )
            {
                // The prototype is deactivated after prespawning, so later cold-spawned clones
                // start inactive.
                proto.gameObject.SetActive( false );
            }
        }

        // Proxies
        if( proxies == null ) proxies = new List<ObjectProxy>();

        if( objectProxies == null ) objectProxies = new List<ObjectProxy>();

        foreach( ObjectProxy proxy in objectProxies )
        {
            // Proxy entries that name no registered prototype are dropped, so a random pick always
            // lands on a known name.
            proxy.factoryPrototypes.RemoveAll( ( string p ) => !prototypes.ContainsKey( p ) );
        }

        proxies.AddRange( objectProxies );
        // Proxies left empty are removed, which means RandomPrototype never runs on an empty list.
        proxies.RemoveAll( proxy => proxy.factoryPrototypes.Count == 0 );
    }


    //******************************************* COROUTINES ********************************//
    //
    // Declare all coroutine methods here.
    //
    // ***************************************************************************************//

    /// <summary>
    /// Internal - mark an object to be recycled after the specified time.
    /// </summary>
    private void TimedRecycle( GameObject recycleObject, float time )
    {
        StartCoroutine( TimedRecycleCoroutine( recycleObject, time ) );
    }

    /// <summary>
    /// Internal - Coroutine for timed recycle.
    /// </summary>
    private IEnumerator TimedRecycleCoroutine( GameObject recycleObject, float time )
    {
        if( timedRecyclers == null )
        {
            timedRecyclers = new Dictionary<GameObject, int>();
        }

        // Each timer takes a new license, and only the latest license for an object may recycle
        // it, so a rescheduled timer replaces the earlier one.
        int recycleLicense = timedRecycleLicense++;

        if( timedRecyclers.ContainsKey( recycleObject ) )
        {
            timedRecyclers[ recycleObject ] = recycleLicense;
        }
        else
        {
            timedRecyclers.Add( recycleObject, recycleLicense );
        }

        yield return new WaitForSeconds( time );

        if( recycleObject != null && timedRecyclers.ContainsKey( recycleObject ) && timedRecyclers[ recycleObject ] == recycleLicense )
        {
            // A red debug line is drawn from the origin to the object for three seconds; it only
            // shows in the editor.
            Debug.DrawLine( Vector3.zero, recycleObject.transform.position, Color.red, 3f );
            Recycle( recycleObject );
        }
    }

}
