// Stand-in for NGUI's UIWidget: the common base of labels, sprites and textures. Nothing is drawn
// here; a widget keeps its colour and says how big it is in its own local units.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] Color mColor = Color.white;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    // A widget is sized through its transform's scale, so in its own units it is one by one.
    public virtual Vector2 relativeSize
    {
        get { return Vector2.one; }
    }
}
