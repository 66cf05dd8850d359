using System;
using UnityEngine;

namespace Game.UI.Elements
{
    /// <summary>
    /// The e-card being made: the chosen photo shown on the card, with the dress items placed on
    /// it. The composed card is written to a PNG for the gallery and the posts.
    /// </summary>
    public class EcardWindow : MonoBehaviour
    {
        [SerializeField] private UITexture m_Photo;

        private static EcardWindow _Instance;

        /// <summary>
        /// The file the card was last written to by GetEcardTexturePath.
        /// </summary>
        public static string LastSavedPhotoPath { get; private set; }

        /// <summary>
        /// True once dress items have been placed on the card.
        /// </summary>
        public static bool ChangedFromOriginal { get { return EcardDressItem.CardItemCount > 0; } }

        /// <summary>
        /// Where placed dress items go: on the photo.
        /// </summary>
        internal static Transform Card { get { return _Instance.m_Photo.transform; } }

        private void Awake()
        {
            _Instance = this;
        }

        /// <summary>
        /// Shows the photo on the card; (null, null) clears it.
        /// </summary>
        public static void SetCurrentPhoto(string path, Texture2D image)
        {
            _Instance.m_Photo.mainTexture = image;
        }

        /// <summary>
        /// Captures the screen, which shows the composed card, to a PNG under persistentDataPath
        /// and returns its path.
        /// </summary>
        public static string GetEcardTexturePath()
        {
            string fileName = "Ecard_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".png";
            Application.CaptureScreenshot(fileName);
            LastSavedPhotoPath = System.IO.Path.Combine(Application.persistentDataPath, fileName);
            return LastSavedPhotoPath;
        }
    }
}
