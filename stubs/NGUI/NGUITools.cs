// Stand-in for NGUI's NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
    // Snaps the transform and everything under it to whole pixels.
    public static void MakePixelPerfect(Transform t)
    {
        Vector3 p = t.localPosition;
        t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
        foreach (Transform child in t)
            MakePixelPerfect(child);
    }
}
