// Stand-in for Vuforia's abstract behaviours, which the project's own *Behaviour.cs files make concrete.
// The AR camera and tracker are not here, so they hold only what the project reads.
using UnityEngine;

public interface IUnityPlayer
{
}

public abstract class QCARAbstractBehaviour : MonoBehaviour
{
    protected IUnityPlayer mAndroidUnityPlayer;
}

public abstract class DataSetTrackableBehaviour : TrackableBehaviour
{
}

public abstract class ImageTargetAbstractBehaviour : DataSetTrackableBehaviour
{
}

public abstract class MultiTargetAbstractBehaviour : DataSetTrackableBehaviour
{
}

public abstract class CylinderTargetAbstractBehaviour : DataSetTrackableBehaviour
{
}

public abstract class WordAbstractBehaviour : TrackableBehaviour
{
}

public abstract class MaskOutAbstractBehaviour : MonoBehaviour
{
    public Material maskMaterial;
}

public abstract class TurnOffAbstractBehaviour : MonoBehaviour
{
}

public abstract class VirtualButtonAbstractBehaviour : MonoBehaviour
{
}

public abstract class BGRenderingAbstractBehaviour : MonoBehaviour
{
}

public abstract class KeepAliveAbstractBehaviour : MonoBehaviour
{
}

public abstract class SetBGCameraLayerAbstractBehaviour : MonoBehaviour
{
}

public abstract class TextRecoAbstractBehaviour : MonoBehaviour
{
}

public abstract class UserDefinedTargetBuildingAbstractBehaviour : MonoBehaviour
{
}

public abstract class WebCamAbstractBehaviour : MonoBehaviour
{
}
