/*
 * Empty concrete subclass of WebCamAbstractBehaviour; Unity adds a Camera if one is missing.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class WebCamBehaviour : WebCamAbstractBehaviour
{
}
