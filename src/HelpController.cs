/*
 * HelpShow collects the .jpg and .png files of a help folder in name order. If there are any, it
 * spawns a HelpCanvas showing the first one. Next and previous stay within the first and last
 * page, and Close destroys the canvas.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 帮助文档：显示帮助目录下该名称文件夹中的图片，可翻页
/// </summary>
public class HelpController : MonoBehaviour {
    public RawImage HelpImage;
    public Text PageText;
    private string[] Files;
    private int Index;

    public static void HelpShow(string name) {
        string Path = GlobeClass.GetHelp_Path() + "/" + name;
        // The extension match is case-sensitive, so files ending in .JPG or .PNG are not listed.
        string[] Images = Directory.Exists(Path) ? Directory.GetFiles(Path).Where(f => f.EndsWith(".jpg") || f.EndsWith(".png")).OrderBy(f => f).ToArray() : new string[0];
        if (Images.Length == 0) {
            UguiMessageBox.Show("提示", "没有找到帮助文档");
            return;
        }
        GameObject HelpCanvas = Instantiate(Resources.Load("HelpCanvas")) as GameObject;
        HelpCanvas.name = "HelpCanvas";
        HelpController Help = HelpCanvas.GetComponent<HelpController>();
        Help.Files = Images;
        Help.ShowPage(0);
    }

    private void ShowPage(int index) {
        Index = index;
        HelpImage.texture = GlobeClass.LoadTextureByPath(Files[Index]);
        // The counter is 1-based: the third of five files reads 3/5.
        PageText.text = (Index + 1) + "/" + Files.Length;
    }

    public void Next_Click() {
        if (Index < Files.Length - 1) {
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
