/*
 * Requires a Camera and gives the base class an AndroidUnityPlayer at construction.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class QCARBehaviour : QCARAbstractBehaviour
{
    QCARBehaviour()
    {
        mAndroidUnityPlayer = new AndroidUnityPlayer();
    }
}
