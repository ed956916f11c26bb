/*
 * Opens the uguiShowImageList prefab, which also carries uguiShowProduct, and pages through a list
 * of ImageItem values in it. Show records the list and opens the given index. Next_Click and
 * Pro_Click move one step and stop at either end without wrapping.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 大图浏览窗口（uguiShowProduct）加上翻页：从选中的一张开始，可以在整个列表中切换上一张、下一张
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

    private uguiShowProduct Viewer;
    /// <summary>
    /// Holds ImageItem values; any other element makes the cast in ShowPage throw.
    /// </summary>
    private ArrayList Items;
    private int Index;

    public static void Show(ArrayList items, int index) {
        GameObject ListObject = Instantiate(Resources.Load("uguiShowImageList")) as GameObject;
        ListObject.name = "uguiShowImageList";
        uguiShowImageList Show = ListObject.GetComponent<uguiShowImageList>();
        Show.Viewer = ListObject.GetComponent<uguiShowProduct>();
        Show.Items = items;
        Show.ShowPage(index);
    }

    //在大图窗口中加载这一张，先停下上一张的加载
    private void ShowPage(int index) {
        Index = index;
        ImageItem Item = (ImageItem)Items[Index];
        Viewer.CaptionText.text = Item.Name;
        Viewer.ProductImage.sprite = null;
        // Stopping the viewer's coroutines keeps a slower earlier load from replacing the new
        // image when it finishes.
        Viewer.StopAllCoroutines();
        Viewer.StartCoroutine(Viewer.LoadImage(Item.Path));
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
}
