// Stand-in for Vuforia's QCARRuntimeUtilities.
using UnityEngine;

public static class QCARRuntimeUtilities
{
    // Vuforia runs in a player on the device, not in the editor.
    public static bool IsQCAREnabled()
    {
        return !Application.isEditor;
    }
}
