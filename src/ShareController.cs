/*
 * Hands an image path to ShareSheet.Show to open the sharing panel.
 */
using UnityEngine;

/// <summary>
/// 分享：把图片交给设备的分享面板
/// </summary>
public class ShareController : MonoBehaviour {
    public static void CreatShare(string ImagePath) {
        ShareSheet.Show(ImagePath);
    }
}
