// Stand-in for NGUI's UIRoot: the top of the UI, which says how many virtual pixels high the UI is.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    // The UI is laid out for manualHeight on every screen.
    public int manualHeight = 720;

    public int activeHeight
    {
        get { return manualHeight; }
    }
}
