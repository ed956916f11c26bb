/*
 * Loads its thumbnail from ImagePath when IsLoadImage turns true and drops the sprite when it
 * turns false; setting the same value again does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 网格列表项的缩略图：IsLoadImage为true时加载，为false时释放
/// </summary>
public class ImageItem : MonoBehaviour {
    public Image Target;
    [System.NonSerialized]
    public string ImagePath = string.Empty;
    private bool isLoadImage;

    public bool IsLoadImage {
        get { return isLoadImage; }
        set {
            if (value == isLoadImage)
                return;
            isLoadImage = value;
            if (value) {
                StartCoroutine(LoadImage());
            } else {
                StopCoroutine("LoadImage");
                Target.sprite = null;
            }
        }
    }

    IEnumerator LoadImage() {
        WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(ImagePath));
        yield return LoadTexture;
        // The flag is checked again after the wait because it may have been cleared during the
        // load; a failed load leaves the sprite empty.
        if (isLoadImage && string.IsNullOrEmpty(LoadTexture.error)) {
            Target.sprite = GlobeClass.CreatSprite(LoadTexture.texture, 100, 100);
        }
    }
}
