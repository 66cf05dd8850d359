/*
 * Shrinks this transform on 4:3 and 5:4 screens and restores its authored scale elsewhere, each
 * time it is enabled.
 */
using System;

using Game.UI;

using UnityEngine;

public class TutorialTexture : MonoBehaviour
{
    private Vector3 _originalScale;

    [SerializeField]
    private float m_4by3Scale = 0.84f;
    [SerializeField]
    private float m_5by4Scale = 0.80f;

    private void Awake()
    {
        // Scale is always taken from this captured value, so repeated enables do not compound.
        _originalScale = transform.localScale;
    }

    void OnEnable()
    {
        float aspectRatio = UIUtility.AspectRatio;

        // The 0.01 tolerance lets 1024x768 (1.333) match 4:3 and 1280x1024 (1.25) match 5:4.
        if(Math.Abs(aspectRatio - 4/3f) < 0.01f)
        {
            this.SetScale(m_4by3Scale);
        }
        else if(Math.Abs(aspectRatio - 5/4f) < 0.01f)
        {
            this.SetScale(m_5by4Scale);
        }
        else
        {
            this.SetScale(1.0f);
        }
    }

    private void SetScale(float scale)
    {
        transform.localScale = _originalScale * scale;
    }
}
