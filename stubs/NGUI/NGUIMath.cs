// Stand-in for NGUI's NGUIMath helpers.
using UnityEngine;

public static class NGUIMath
{
    // The box holding every widget in trans and under it, in trans's own local units. Each widget
    // covers its relativeSize centred on its origin.
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0)
            return new Bounds(Vector3.zero, Vector3.zero);

        float minX = float.MaxValue, minY = float.MaxValue, minZ = float.MaxValue;
        float maxX = float.MinValue, maxY = float.MinValue, maxZ = float.MinValue;
        foreach (UIWidget w in widgets)
        {
            Vector2 size = w.relativeSize;
            for (int c = 0; c < 4; c++)
            {
                Vector3 p = new Vector3(((c & 1) - 0.5f) * size.x, ((c >> 1) - 0.5f) * size.y, 0f);
                for (Transform t = w.transform; t != trans && t != null; t = t.parent)
                    p = t.localRotation * Vector3.Scale(p, t.localScale) + t.localPosition;
                minX = Mathf.Min(minX, p.x); minY = Mathf.Min(minY, p.y); minZ = Mathf.Min(minZ, p.z);
                maxX = Mathf.Max(maxX, p.x); maxY = Mathf.Max(maxY, p.y); maxZ = Mathf.Max(maxZ, p.z);
            }
        }
        Vector3 min = new Vector3(minX, minY, minZ);
        Vector3 max = new Vector3(maxX, maxY, maxZ);
        return new Bounds((min + max) * 0.5f, max - min);
    }
}
