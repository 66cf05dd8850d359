// Stand-in for NGUI's UIRoot: the top of the UI, which says how many virtual pixels high the UI is.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    // False: the UI is laid out for manualHeight on every screen; true: it follows the screen's height.
    public bool automatic = false;
    public int manualHeight = 720;

    public int activeHeight
    {
        get { return automatic ? Screen.height : manualHeight; }
    }
}
