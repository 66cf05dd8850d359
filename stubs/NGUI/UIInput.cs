// Stand-in for NGUI's UIInput: a text field; the player types into it.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    [SerializeField] string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
