/*
 * On Awake, installs VuforiaBehaviourComponentFactory as the shared
 * BehaviourComponentFactory.Instance that later component creation uses.
 */
using UnityEngine;

public class ComponentFactoryStarterBehaviour : MonoBehaviour
{
    private void Awake()
    {
        BehaviourComponentFactory.Instance = new VuforiaBehaviourComponentFactory();
    }
}
