/*
 * Shows VR entries as a paged grid with four columns and opens one as a textured object with
 * camera rotation when it is clicked. AdaptiveScreen sizes the grid and the page size from the
 * screen height. SetPageOrItems loads each slot's thumbnail in turn and fills in its name and
 * label. ItemClick loads the entry's full image, hides the main UI and the floating bar, and
 * spawns the VR object and a canvas. The canvas's Close button runs CloseVR, which destroys both
 * and restores the UI.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VRImagePage : PageListBase
{
    public float ParentPadding;
    private GameObject VRImageBase;
    private GameObject VRImageCanvas;

    public delegate void ItemClickEventHandler(Button Btn);

    public event ItemClickEventHandler Item_Click;

    //PageList基础产品自适应
    public override void AdaptiveScreen()
    {
        GridLayoutGroup grid = List.GetComponent<GridLayoutGroup>();
        // Usable height: the scaled scene height minus the page's top and bottom offsets and
        // ParentPadding.
        float pageHeight = GlobeClass.GetScaleSceneHeight() - Mathf.Abs(GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(GetComponent<RectTransform>().offsetMin.y) - ParentPadding;
        // Counts the rows that fit with trailing spacing; the check below adds one more if the
        // leftover holds a cell without its spacing. Example with cell 200 and spacing 20: height
        // 700 gives 3 rows (leftover 40), and height 1090 gives 4 plus 1, so 5 rows, since 1090 -
        // 880 = 210 > 200.
        int row = Mathf.FloorToInt(pageHeight / (grid.cellSize.y + grid.spacing.y));
        if (pageHeight - (grid.cellSize.y + grid.spacing.y) * row > grid.cellSize.y)
        {
            row += 1;
        }
        // Four columns are fixed, so a page holds four items per row, and the list is sized
        // exactly to those cells plus spacing and padding.
        pageItems = row * 4;
        float Width = 4 * grid.cellSize.x + 3 * grid.spacing.x + grid.padding.left + grid.padding.right;
        float Height = row * grid.cellSize.y + (row - 1) * grid.spacing.y + grid.padding.top + grid.padding.bottom;
        List.sizeDelta = new Vector2(Width, Height);
    }

    //清空Item
    public override void ClearItem(GameObject Item)
    {
        // Resets a slot to a hidden, unnamed state; ISetProduct fills it again and turns it back
        // on.
        Item.SetActive(false);
        Item.name = "object";
        Item.transform.FindChild("VRName").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("VRImage").GetComponent<Image>().sprite = null;
    }

    //换页动画
    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides the list to local x -1000 over AnimSpeed seconds and calls Complete when the
        // tween ends; ProPageAnimation slides it to +1000 instead.
        List.GetComponent<RectTransform>().DOLocalMoveX(-1000, AnimSpeed, false).OnComplete(() => { Complete(); });
    }

    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(1000, AnimSpeed, false).OnComplete(() => { Complete(); });
    }

    //加载产品
    public override void SetPageOrItems(ArrayList Items)
    {
        // Stops a load still running for the previous page so that it cannot write into slots the
        // new page now uses.
        StopCoroutine("ISetProduct");
        StartCoroutine("ISetProduct", Items);
    }

    private IEnumerator ISetProduct(ArrayList Items)
    {
        WWW LoadTexture = null;
        // Items is indexed alongside GameObjectItems, so it must not hold more entries than there
        // are slots. Thumbnails load one at a time, each awaited before the next.
        for (int i = 0; i < Items.Count; i++)
        {
            VRImageInformation VRInfo = (VRImageInformation)Items[i];
            LoadTexture = new WWW(VRInfo.VR_Image);
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                // If a thumbnail fails to load, the item is still named and shown, with the empty
                // image ClearItem left.
                GameObjectItems[i].transform.FindChild("VRImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, 180, 180);
            }
            // The slot is named by its VR id whether or not the thumbnail loaded, and the label is
            // fixed text followed by VR_Name.
            GameObjectItems[i].name = VRInfo.VR_ID;
            GameObjectItems[i].transform.FindChild("VRName").GetComponent<Text>().text = "编号：" + VRInfo.VR_Name;
            GameObjectItems[i].SetActive(true);
        }

        LoadTexture = null;
        // The collider object, if set, is hidden only after every slot has been filled.
        if (ColliderGamgObject != null)
        {
            ColliderGamgObject.SetActive(false);
        }
        Resources.UnloadUnusedAssets();
    }

    //Item点击 开启vr
    public void ItemClick(GameObject Item)
    {
        StartCoroutine(LoadVRBigImage(Item));
    }

    private IEnumerator LoadVRBigImage(GameObject Item)
    {
        UguiWaitingBox.Show("加载中...");
        // Finds the entry through the item's index in the base list Items, then loads its full
        // image from VR_Path.
        VRImageInformation VRInfo = (VRImageInformation)Items[GetIndexInItems(Item)];
        MainMenuController.Init.Camera_Rotation.Reset();
        WWW LoadTexture = new WWW(VRInfo.VR_Path);
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            UguiWaitingBox.Close();
            //关闭浮动栏
            FloatingController.Hide();
            //关闭菜单栏
            MainMenuController.Init.UIWindow.gameObject.SetActive(false);
            // The VR object is placed at the world origin with the loaded image as its material
            // texture, and camera rotation is enabled only after it exists.
            VRImageBase = Instantiate(Resources.Load("VR/VRImageBase")) as GameObject;
            VRImageBase.GetComponent<MeshRenderer>().material.mainTexture = LoadTexture.texture;
            VRImageBase.transform.position = Vector3.zero;
            VRImageCanvas = Instantiate(Resources.Load("VR/VRImageCanvas")) as GameObject;
            VRImageCanvas.transform.FindChild("Close").GetComponent<ButtonClick>().ButtonOnClick += CloseVR;
            MainMenuController.Init.Camera_Rotation.enabled = true;
        }
        else
        {
            // On failure the UI stays as it was: only the waiting box closes and a message is
            // shown.
            UguiWaitingBox.Close();
            UguiMessageBox.Show("提示", "加载失败");
        }
    }

    //关闭VR
    private void CloseVR(Button Btn)
    {
        // Destroys the objects made by the last successful LoadVRBigImage and reverses its UI and
        // camera changes.
        Destroy(VRImageBase);
        Destroy(VRImageCanvas);
        MainMenuController.Init.UIWindow.gameObject.SetActive(true);
        MainMenuController.Init.Camera_Rotation.enabled = false;
        FloatingController.Show();
    }
}
