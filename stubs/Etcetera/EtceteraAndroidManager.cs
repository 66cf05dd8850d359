// Stand-in for the Prime31 Etcetera Android plug-in's manager: the object whose events report the
// answers to the photo and album prompts.
using System;
using UnityEngine;

public class EtceteraAndroidManager : MonoBehaviour
{
    public static event Action<string, Texture2D> photoChooserSucceededEvent;
    public static event Action photoChooserCancelledEvent;
    public static event Action<string, Texture2D> albumChooserSucceededEvent;
    public static event Action albumChooserCancelledEvent;

    internal static void OnPhotoChooserSucceeded(string path, Texture2D image)
    {
        if (photoChooserSucceededEvent != null)
            photoChooserSucceededEvent(path, image);
    }

    internal static void OnPhotoChooserCancelled()
    {
        if (photoChooserCancelledEvent != null)
            photoChooserCancelledEvent();
    }

    internal static void OnAlbumChooserSucceeded(string path, Texture2D image)
    {
        if (albumChooserSucceededEvent != null)
            albumChooserSucceededEvent(path, image);
    }

    internal static void OnAlbumChooserCancelled()
    {
        if (albumChooserCancelledEvent != null)
            albumChooserCancelledEvent();
    }
}
