using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 大图展示窗口
/// </summary>
public class uguiShowProduct : MonoBehaviour {
    public Image ProductImage;
    public Text CaptionText;

    private static uguiShowProduct Create(string caption) {
        GameObject ProductObject = Instantiate(Resources.Load("uguiShowProduct")) as GameObject;
        ProductObject.name = "uguiShowProduct";
        uguiShowProduct Show = ProductObject.GetComponent<uguiShowProduct>();
        Show.CaptionText.text = caption;
        return Show;
    }

    /// <summary>
    /// 通过地址（file:// 或 http）加载图片并显示
    /// </summary>
    public static void Show(string url, string caption) {
        uguiShowProduct Show = Create(caption);
        Show.StartCoroutine(Show.LoadImage(url));
    }

    public static void Show(Sprite sprite, string caption) {
        Create(caption).ProductImage.sprite = sprite;
    }

    public IEnumerator LoadImage(string url) {
        UguiWaitingBox.Show("加载图片...");
        // The waiting box stays up while the download runs and is closed whatever the outcome.
        WWW LoadTexture = new WWW(url);
        yield return LoadTexture;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(LoadTexture.error)) {
            Texture2D Tex = LoadTexture.texture;
            // The sprite covers the whole texture with its pivot at the center. On any WWW error
            // the image is left as it was and a message box is shown.
            ProductImage.sprite = Sprite.Create(Tex, new Rect(0, 0, Tex.width, Tex.height), new Vector2(0.5f, 0.5f));
        } else {
            UguiMessageBox.Show("提示", "图片加载失败");
        }
    }

    public void Close() {
        Destroy(gameObject);
    }
}
