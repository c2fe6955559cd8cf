// Saving an image to the device's gallery. The gallery is a plain stand-in here: the image file is copied into a "gallery" folder beside the app's data and the save is logged.
namespace Game
{
    using System;
    using System.IO;
    using strange.extensions.signal.impl;
    using UnityEngine;

    /// <summary>Saves the image file at the path to the device's gallery; the callback hears whether it was saved.</summary>
    public class SaveImageSignal : Signal<string, Action<bool>>
    {
        public SaveImageSignal()
        {
            AddListener(SaveToGallery);
        }

        private static void SaveToGallery(string path, Action<bool> callback)
        {
            string gallery = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "gallery");
            Directory.CreateDirectory(gallery);
            string saved = Path.Combine(gallery, Path.GetFileName(path));
            File.Copy(path, saved, true);
            Debug.Log("[gallery] saved " + saved);
            callback(true);
        }
    }
}
