/*
 * When the QCAR runtime is enabled, replaces every material slot on this object's renderer with
 * maskMaterial through the shared materials. A single slot is set directly, while several slots
 * get a new array filled with the same material.
 */
using UnityEngine;

public class MaskOutBehaviour : MaskOutAbstractBehaviour
{
    void Start()
    {
        if (QCARRuntimeUtilities.IsQCAREnabled())
        {
            int numberOfMaterials = GetComponent<Renderer>().materials.Length;
            if (numberOfMaterials == 1)
            {
                GetComponent<Renderer>().sharedMaterial = maskMaterial;
            }
            else
            {
                Material[] targetMaterials = new Material[numberOfMaterials];
                for (int i = 0; i < numberOfMaterials; i++)
                {
                    targetMaterials[i] = maskMaterial;
                }

                GetComponent<Renderer>().sharedMaterials = targetMaterials;
            }
        }
    }
}
