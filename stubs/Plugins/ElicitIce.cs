// Stand-in for the ElicitIce image picker plug-in (the device's photo album and camera). There is no
// album or camera here: setting ALBUM_IMAGE names the image file that a pick returns, CAMERA_IMAGE the
// one that a camera shot returns (none set: an empty path, as on cancel), and SaveImage copies a file into the folder of setting ALBUM_FOLDER (default ./album).
// It is built into Assembly-CSharp, beside the project's own ElicitIce.ImageResultFunc that it calls.
using System;
using System.IO;
using UnityEngine;

namespace ElicitIce
{
    public class ImagePickerData
    {
        public Texture2D loadImage;
        public string fileName;
        public bool bestFit;
        public bool showCamera;
        public bool useDefault;
        public string fileSubDir;
        public int maxWidth;
        public int maxHeight;
        public int mode;
    }

    public class ImagePicker : MonoBehaviour
    {
        /// <summary>The album's or, in camera mode (1), the camera's answer: the path of the image, or an empty string.</summary>
        public void StartImagePicker(ImagePickerData data, GameObject target, ImageResultFunc callback)
        {
            string image = Environment.GetEnvironmentVariable(data.mode == 1 ? "CAMERA_IMAGE" : "ALBUM_IMAGE");
            callback(string.IsNullOrEmpty(image) ? string.Empty : Path.GetFullPath(image));
        }

        /// <summary>Copies the image into the album folder as name plus the file's extension.</summary>
        public bool SaveImage(string path, string name)
        {
            string album = Environment.GetEnvironmentVariable("ALBUM_FOLDER");
            if (string.IsNullOrEmpty(album)) album = "album";
            if (!File.Exists(path)) return false;
            Directory.CreateDirectory(album);
            File.Copy(path, Path.Combine(album, name + Path.GetExtension(path)), true);
            return true;
        }
    }
}
