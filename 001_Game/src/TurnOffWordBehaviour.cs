using UnityEngine;

public class TurnOffWordBehaviour : MonoBehaviour 
{
    // This method is called before any Update methods are called.  This gives us
    // an opportunity to remove the MeshRenderer and MeshFilter.  Thus the Text object
    // is not visible on the screen.  And it will remain hidden from the display for the
    // Vuforia renderer since it always renders at the end of the frame.
    void Awake()
    {
        // When Vuforia is not enabled, the mesh and the "Text" child both stay.
        if (QCARRuntimeUtilities.IsQCAREnabled())
        {
            // Since this is a runtime only feature, it is safe to destroy
            // the unused MeshRenderer and MeshFilter within the Awake() method:
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            Destroy(meshRenderer);

            // See if there is a child called "Text".  If so, turn that off as well
            Transform childText = transform.FindChild("Text");
            // A missing "Text" child is allowed and leaves only the MeshRenderer removed.
            if (childText != null)
            {
                Destroy(childText.gameObject);
            }
        }
    }
}
