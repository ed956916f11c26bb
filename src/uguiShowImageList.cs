using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 大图浏览窗口：从选中的一张开始，可以在整个列表中切换上一张、下一张
/// </summary>
public class uguiShowImageList : MonoBehaviour {
    public struct ImageItem {
        public string Name;
        public string Path;

        public ImageItem(string name, string path) {
            Name = name;
            Path = path;
        }
    }

    public Image ShowImage;
    public Text CaptionText;
    private ArrayList Items;
    private int Index;

    public static void Show(ArrayList items, int index) {
        GameObject Temp = Instantiate(Resources.Load("uguiShowImageList")) as GameObject;
        Temp.name = "uguiShowImageList";
        uguiShowImageList Show = Temp.GetComponent<uguiShowImageList>();
        Show.Items = items;
        Show.ShowPage(index);
    }

    private void ShowPage(int index) {
        Index = index;
        ImageItem Item = (ImageItem)Items[Index];
        CaptionText.text = Item.Name;
        ShowImage.sprite = null;
        StopCoroutine("LoadImage");
        StartCoroutine("LoadImage", Item.Path);
    }

    //通过地址（file:// 或 http）加载图片
    private IEnumerator LoadImage(string path) {
        WWW LoadTexture = new WWW(path);
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error)) {
            Texture2D Tex = LoadTexture.texture;
            ShowImage.sprite = Sprite.Create(Tex, new Rect(0, 0, Tex.width, Tex.height), new Vector2(0.5f, 0.5f));
        } else {
            UguiMessageBox.Show("提示", "图片加载失败");
        }
    }

    public void Next_Click() {
        if (Index < Items.Count - 1) {
            ShowPage(Index + 1);
        }
    }

    public void Pro_Click() {
        if (Index > 0) {
            ShowPage(Index - 1);
        }
    }

    public void Close() {
        Destroy(gameObject);
    }
}
