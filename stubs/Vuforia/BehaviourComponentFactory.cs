// Stand-in for Vuforia's BehaviourComponentFactory: the hook through which Vuforia adds the project's
// concrete behaviour classes to objects.
using UnityEngine;

public interface IBehaviourComponentFactory
{
    MaskOutAbstractBehaviour AddMaskOutBehaviour(GameObject gameObject);
    VirtualButtonAbstractBehaviour AddVirtualButtonBehaviour(GameObject gameObject);
    TurnOffAbstractBehaviour AddTurnOffBehaviour(GameObject gameObject);
    ImageTargetAbstractBehaviour AddImageTargetBehaviour(GameObject gameObject);
    MarkerAbstractBehaviour AddMarkerBehaviour(GameObject gameObject);
    MultiTargetAbstractBehaviour AddMultiTargetBehaviour(GameObject gameObject);
    CylinderTargetAbstractBehaviour AddCylinderTargetBehaviour(GameObject gameObject);
    WordAbstractBehaviour AddWordBehaviour(GameObject gameObject);
}

public class BehaviourComponentFactory
{
    public static IBehaviourComponentFactory Instance { get; set; }
}
