using ElicitIce;
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class OpenPhotoAlbum : MonoBehaviour
{


    public RectTransform PhotoButton;
    public static OpenPhotoAlbum Init;
    public event UnityAction<Texture2D> PhotoAlbumCellBack;

    private void Awake()
    {
        if (Init == null)
        {
            Init = this;
        }
    }

    /// <summary>
    /// Replaces any earlier callback, so only the latest caller is notified.
    /// </summary>
    public void OpenPhoto(UnityAction<Texture2D> cellBack)
    {
        PhotoAlbumCellBack = cellBack;
        GetImage();
    }

    #region 获取图片


    public ImagePickerData data;
    ImagePicker ImagePickerObject;
    void Start()
    {
        ImagePickerObject = gameObject.AddComponent<ImagePicker>();
        data = new ImagePickerData();

        data.loadImage = null;
        data.fileName = null; //set to filename in the app directory
        data.bestFit = true; //retain the aspect ratio
        data.showCamera = false; //include a camera link in the popover list
        data.useDefault = false; //use the default menus
        data.fileSubDir = "xxd"; //pick a diffent dir to save the output in the app directory
        // Limits picked images to 2048 pixels on each side.
        data.maxWidth = 2048;
        data.maxHeight = 2048; //anything larger than 2048 and Unity uses compressed textures

    }


    private void GetImage()
    {
        ImagePickerObject.StartImagePicker(data, gameObject, new ImageResultFunc(ImagePickerCallback));
    }

    private void ImagePickerCallback(string result)
    {
        StartCoroutine(LoadImage(result));
    }

    private IEnumerator LoadImage(string result)
    {
        // An empty result, such as a cancelled pick, does nothing.
        if (!string.IsNullOrEmpty(result))
        {
            WWW LoadTexture = new WWW("file://" + result);
            yield return LoadTexture;
            // Each read of texture makes a new texture, so it is read once.
            Texture2D Photo = string.IsNullOrEmpty(LoadTexture.error) ? LoadTexture.texture : null;
            LoadTexture.Dispose();
            // A load error, no texture or no callback shows the message.
            if (Photo != null && PhotoAlbumCellBack != null)
            {
                PhotoAlbumCellBack(Photo);
            }
            else
            {
                UguiMessageBox.Show("提示", "获取文件失败");
            }
        }
    }
    #endregion
}
