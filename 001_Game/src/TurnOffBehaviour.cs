using UnityEngine;

public class TurnOffBehaviour : TurnOffAbstractBehaviour
{
    void Awake()
    {
        // When Vuforia is not enabled, the mesh stays visible and nothing is destroyed.
        if (QCARRuntimeUtilities.IsQCAREnabled())
        {
            // Since this is a runtime only feature, it is safe to destroy
            // the unused MeshRenderer and MeshFilter within the Awake() method:
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            Destroy(meshRenderer);

            MeshFilter meshFilter = GetComponent<MeshFilter>();
            Destroy(meshFilter);
        }
    }
}
