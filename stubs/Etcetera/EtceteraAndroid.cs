// Stand-in for the Prime31 Etcetera Android plug-in's photo and gallery calls, played as a device: a
// photo or album prompt waits until the player answers with a picture file (AnswerPhoto) or cancels
// (CancelPrompt); the answer is raised through EtceteraAndroidManager's events as the plug-in does.
using System.IO;
using UnityEngine;

public static class EtceteraAndroid
{
    enum Prompt { None, Photo, Album }

    static Prompt _prompt;
    static string _name;

    // True while a photo or album prompt waits for an answer.
    public static bool PromptPending
    {
        get { return _prompt != Prompt.None; }
    }

    // The size wanted is not applied: the picture is delivered as it is.
    public static void promptToTakePhoto(int desiredWidth, int desiredHeight, string name)
    {
        _prompt = Prompt.Photo;
        _name = name;
    }

    public static void promptForPictureFromAlbum(int desiredWidth, int desiredHeight, string name)
    {
        _prompt = Prompt.Album;
        _name = name;
    }

    // The player picks (or takes) the picture in filePath: like the device, the plug-in stores it in the
    // app's folder under the prompt's name and hands that path and the loaded picture to the game.
    public static void AnswerPhoto(string filePath)
    {
        Prompt prompt = _prompt;
        if (prompt == Prompt.None)
            return;
        _prompt = Prompt.None;

        string path = Path.Combine(Application.persistentDataPath, _name);
        if (Path.GetFullPath(filePath) != Path.GetFullPath(path))
            File.Copy(filePath, path, true);
        Texture2D image = new Texture2D(2, 2);
        image.LoadImage(File.ReadAllBytes(path));

        StandInEngine.Report(() =>
        {
            if (prompt == Prompt.Photo)
                EtceteraAndroidManager.OnPhotoChooserSucceeded(path, image);
            else
                EtceteraAndroidManager.OnAlbumChooserSucceeded(path, image);
        });
    }

    // The player backs out of the prompt.
    public static void CancelPrompt()
    {
        Prompt prompt = _prompt;
        _prompt = Prompt.None;
        StandInEngine.Report(() =>
        {
            if (prompt == Prompt.Photo)
                EtceteraAndroidManager.OnPhotoChooserCancelled();
            else if (prompt == Prompt.Album)
                EtceteraAndroidManager.OnAlbumChooserCancelled();
        });
    }

    // The picture is kept at full size; the call is logged so a run shows it was asked for.
    public static void scaleImageAtPath(string pathToImage, float scale)
    {
        Debug.Log("EtceteraAndroid.scaleImageAtPath: " + pathToImage + " by " + scale + " (kept as it is)");
    }

    // Copies the picture into the device's gallery, persistentDataPath/gallery/, under its file name.
    public static bool saveImageToGallery(string pathToPhoto, string title)
    {
        if (!File.Exists(pathToPhoto))
            return false;
        string gallery = Path.Combine(Application.persistentDataPath, "gallery");
        Directory.CreateDirectory(gallery);
        File.Copy(pathToPhoto, Path.Combine(gallery, Path.GetFileName(pathToPhoto)), true);
        return true;
    }
}
