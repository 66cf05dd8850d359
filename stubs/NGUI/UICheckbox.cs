// Stand-in for NGUI's UICheckbox: a toggle. A tap (OnClick) flips it; each change of state sends
// functionName with the new state to the eventReceiver object.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnActivate";

    [SerializeField] bool mChecked;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (mChecked == value)
                return;
            mChecked = value;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnClick()
    {
        isChecked = !isChecked;
    }
}
