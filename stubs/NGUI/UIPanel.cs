// Stand-in for NGUI's UIPanel: the object that batches its widgets into draw calls.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    // Rebuilds the panel's draw calls. Nothing is drawn here, so there are none to rebuild: the
    // widgets' state is read directly whenever the screen is shown.
    public void Refresh()
    {
    }
}
