/*
 * Hides the first share button and moves the second to x 0, keeping its y and z.
 */
using UnityEngine;

public class ShareButtonAndroid : MonoBehaviour
{
    [SerializeField]
    private GameObject m_FacebookButton;
    [SerializeField]
    private GameObject m_TwitterButton;

    private void Awake()
    {
        this.m_FacebookButton.SetActive(false);

        var pos = this.m_TwitterButton.transform.localPosition;
        pos.x = 0;
        this.m_TwitterButton.transform.localPosition = pos;
    }
}
