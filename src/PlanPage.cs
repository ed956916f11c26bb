/*
 * Shows saved plans as pages of reusable rows and handles each row's actions. SetPageOrItems fills
 * the rows from PlanItem values and names each row Plan_Id*Plan_Name; the delete, restore, paving
 * and share handlers read the plan name back as the part after '*'. Deleting removes the database
 * record, then the plan folder, then shifts the later rows up through DeleteUpdateItems. Restoring
 * loads the scene file's asset bundle and opens the scene additively only when the file's version
 * matches the database row.
 */
using System.Collections;
using System.Data;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class PlanPage : PageListBase
{
    public string ShareImagePath;//分享时，传递路径
    /// <summary>
    /// With a scene height of 1080 and offsets of 0 and 100, (1080 - 0 - 100 - 120) / 110 = 7.8, so
    /// a page holds 7 rows.
    /// </summary>
    public override void AdaptiveScreen()
    {
        //屏幕高度-预览窗口偏移量(因为预览窗口top值为0,所以最大坐标就是0) -预览窗口偏移量bottom-top部分（size）-列表  top值（用来调整间隔）
        pageItems = Mathf.FloorToInt((GlobeClass.GetScaleSceneHeight() - Mathf.Abs(base.GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(base.GetComponent<RectTransform>().offsetMin.y) - 120) / 110);
    }
    /// <summary>
    /// 清空对象
    /// </summary>
    /// <param name="Item"></param>
    public override void ClearItem(GameObject Item)
    {
        // A cleared row is hidden and named "object", with its texts and thumbnail blanked, so no
        // earlier plan's data shows if the row is reused.
        Item.SetActive(false);
        Item.name = "object";
        Item.transform.Find("PlanNumber").GetComponent<Text>().text = string.Empty;
        Item.transform.Find("SceneNumber").GetComponent<Text>().text = string.Empty;
        Item.transform.Find("PlanTime").GetComponent<Text>().text = string.Empty;
        Item.transform.Find("PlanImage").GetComponent<Image>().sprite = null;
    }
    /// <summary>
    /// 动画
    /// </summary>
    /// <param name="transform"></param>
    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // DOLocalMoveX takes an end position, so the list slides to local x -900 rather than by
        // 900; Complete runs only when the tween finishes.
        List.GetComponent<RectTransform>().DOLocalMoveX(-900, AnimSpeed).OnComplete(() =>
       {
           Complete.Invoke();
       });
    }
    /// <summary>
    /// 动画
    /// </summary>
    /// <param name="transform"></param>
    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Mirrors NextPageAnimation by sliding the list to local x 900 before invoking Complete.
        List.GetComponent<RectTransform>().DOLocalMoveX(900, AnimSpeed).OnComplete(() =>
        {
            Complete.Invoke();
        });
    }
    /// <summary>
    /// 加载Items
    /// </summary>
    /// <param name="Items"></param>
    public override void SetPageOrItems(ArrayList Items)
    {
        // The coroutine is started by name, so it can be stopped with StopCoroutine("ILoadItems").
        StartCoroutine("ILoadItems", Items);
    }
    IEnumerator ILoadItems(ArrayList Items)
    {
        WWW LoadTexture = null;
        // Items[i] fills GameObjectItems[i], so Items must hold no more entries than there are row
        // objects.
        for (int i = 0; i < Items.Count; i++)
        {
            PlanItem plan = (PlanItem)Items[i];
            LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(plan.Plan_Path + "/SceneImage.jpg"));
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                // The thumbnail is scaled to a height of 90 while keeping its shape, using integer
                // division: 1600x900 gives 1600*90/900 = 160 wide.
                int width = Mathf.FloorToInt(LoadTexture.texture.width * 90 / LoadTexture.texture.height);
                GameObjectItems[i].transform.Find("PlanImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, width, 90);
            }
            else
            {
                // A missing image is only logged; the row is still filled and shown.
                Debug.Log(LoadTexture.error);
            }
            GameObjectItems[i].name = plan.Plan_Id + "*" + plan.Plan_Name;
            GameObjectItems[i].transform.Find("PlanNumber").GetComponent<Text>().text = "方案：" + (i + 1).ToString();
            GameObjectItems[i].transform.Find("SceneNumber").GetComponent<Text>().text = plan.Scene_Number;
            GameObjectItems[i].transform.Find("PlanTime").GetComponent<Text>().text = plan.Plan_Time;
            GameObjectItems[i].SetActive(true);
        }
        LoadTexture = null;
        // The collider object is hidden only after every row has been filled.
        if (ColliderGamgObject != null)
        {
            ColliderGamgObject.SetActive(false);
        }
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="Item"></param>
    public void Delete_Click(GameObject Item)
    {
        UguiMessageBox.Show("提示", "您确定要删除该方案吗", UguiMessageButtonStyle.OkAndCanel, (result) =>
        {
            if (result == UguiMessageButton.Ok)
            {
                // The plan name after '*' selects the record to delete, while the folder path
                // comes from the PlanItem at the row's index, read before anything is removed.
                string planname = Item.name.Split('*')[1];
                int index = GetIndexInItems(Item);
                PlanItem plan = (PlanItem)Items[index];
                // The folder is deleted recursively and the row removed only after the database
                // deletion reports success; on failure both stay and a retry message shows.
                if (UserDataHelper.DeletePlan(planname))
                {
                    string path = plan.Plan_Path;
                    if (System.IO.Directory.Exists(path))
                    {
                        System.IO.Directory.Delete(path, true);
                    }
                    DeleteItem(Item);
                }
                else
                {
                    UguiMessageBox.Show("提示", "删除方案失败，请重试");
                }
                Resources.UnloadUnusedAssets();
            }
        });
    }
    /// <summary>
    /// 删除处理第一条
    /// </summary>
    /// <param name="Item"></param>
    public override void DeleteFirstItem(GameObject Item)
    {
        ClearItem(Item);
    }
    /// <summary>
    /// 更新Items
    /// </summary>
    /// <param name="index"></param>
    /// <param name="ItemsIndex"></param>
    public override void DeleteUpdateItems(int index, int ItemsIndex)
    {
        // From the deleted row to the page end, each row copies the next row's name, scene, time
        // and thumbnail, and ItemsIndex advances by one per row. The last row loads
        // Items[ItemsIndex] instead, and a row past the end of Items is cleared and stops the
        // loop. With pageItems 5, index 2, ItemsIndex 2 and Items.Count 5, rows 2 and 3 copy rows
        // 3 and 4, and row 4 loads Items[4]; with Items.Count 4, row 4 is cleared.
        for (int i = index; i < pageItems; i++)
        {
            if (ItemsIndex < Items.Count)
            {
                if (i < pageItems - 1)
                {
                    GameObjectItems[i].name = GameObjectItems[i + 1].name;
                    // The number is the row's own position on the page, as ILoadItems gives it.
                    GameObjectItems[i].transform.Find("PlanNumber").GetComponent<Text>().text = "方案：" + (i + 1).ToString();
                    GameObjectItems[i].transform.Find("SceneNumber").GetComponent<Text>().text = GameObjectItems[i + 1].transform.Find("SceneNumber").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("PlanTime").GetComponent<Text>().text = GameObjectItems[i + 1].transform.Find("PlanTime").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("PlanImage").GetComponent<Image>().sprite = GameObjectItems[i + 1].transform.Find("PlanImage").GetComponent<Image>().sprite;
                    GameObjectItems[i].SetActive(true);
                }
                else
                {
                    StartCoroutine(IDeleteUpdateItems(ItemsIndex));
                }
            }
            else
            {
                ClearItem(GameObjectItems[i]);
                break;
            }
            ItemsIndex++;
        }
    }
    /// <summary>
    /// The text fields are set and the row is shown before the image, which loads a frame later; if
    /// the load fails, the row keeps the thumbnail it already had.
    /// </summary>
    IEnumerator IDeleteUpdateItems(int ItemIndex)
    {
        PlanItem plan = (PlanItem)Items[ItemIndex];
        GameObjectItems[pageItems - 1].name = plan.Plan_Id + "*" + plan.Plan_Name;
        GameObjectItems[pageItems - 1].transform.Find("PlanNumber").GetComponent<Text>().text = "方案：" + pageItems.ToString();
        GameObjectItems[pageItems - 1].transform.Find("SceneNumber").GetComponent<Text>().text = plan.Scene_Number;
        GameObjectItems[pageItems - 1].transform.Find("PlanTime").GetComponent<Text>().text = plan.Plan_Time;

        GameObjectItems[pageItems - 1].SetActive(true);
        yield return null;
        WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(plan.Plan_Path + "/SceneImage.jpg"));
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            int width = Mathf.FloorToInt(LoadTexture.texture.width * 90 / LoadTexture.texture.height);
            GameObjectItems[pageItems - 1].transform.Find("PlanImage").GetComponent<Image>().sprite = GlobeClass.CreatSprite(LoadTexture.texture, width, 90);
        }
    }
    /// <summary>
    /// 恢复方案
    /// </summary>
    /// <param name="Item"></param>
    public void RestorePlan(GameObject Item)
    {
        //获取到方案的场景编号
        string scenenum = Item.transform.Find("SceneNumber").GetComponent<Text>().text;
        //判断本地是否有下载该场景
        if (System.IO.File.Exists(GlobeClass.GetScene_Path() + "/" + scenenum + ".unity3d"))
        {
            //拿到老的方案名称
            string oldPlanNumber = Item.name.Split('*')[1];
            //加载状态，重复打开场景前先清除老数据
            PlanController.IsLoadPlan = true;
            PlanController.LoadPlanName = oldPlanNumber;
            UguiWaitingBox.Show("加载中...");
            // The plan name and load flag are set before the scene starts loading, and LoadScene
            // clears the flag again on each path that does not open the scene.
            StartCoroutine(LoadScene(scenenum));
        }
        else
        {
            UguiMessageBox.Show("提示", "您尚未下载该方案所需的场景，请去下载");
        }
    }
    IEnumerator LoadScene(string scenenum)
    {
        // The using block disposes the WWW when the coroutine leaves it, which on the success path
        // is after the additive load.
        using (WWW LoadFile = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetScene_Path() + "/" + scenenum + ".unity3d")))
        {
            yield return LoadFile;
            if (string.IsNullOrEmpty(LoadFile.error))
            {
                // The file holds a MySceneFile, whose Version is compared with the database and
                // whose AbByte is the asset bundle.
                MySceneFile msf = PressData.ByteToStruct(LoadFile.bytes);
                DataTable table = DataHelper.SelectSceneBySceneNumber(scenenum);
                string SceneVersion = string.Empty;
                // With more than one scene row, the file's own version is used, so the check
                // below always passes. With none there is no scene_text for the room, and the plan
                // is not opened.
                if (table.Rows.Count == 1)
                {
                    SceneVersion = table.Rows[0]["scene_version"].ToString();
                }
                else
                {
                    SceneVersion = msf.Version;
                }
                if (table.Rows.Count == 0)
                {
                    // A plan that is not opened is not restored into the scene opened next.
                    PlanController.IsLoadPlan = false;
                    UguiWaitingBox.Close();
                    UguiMessageBox.Show("提示", "缺少数据，暂无法打开");
                }
                else if (msf.Version == SceneVersion)
                {
                    // The bundle must be loaded before LoadSceneAsync, since a scene in a bundle
                    // can only be loaded by name once that bundle is loaded. The globals record
                    // the scene to open, the active scene it is added over, and its scene_text.
                    PeiZhuanController.SceneTemp = AssetBundle.LoadFromMemory(msf.AbByte);
                    GlobeClass.OpenSceneName = scenenum;
                    GlobeClass.HideScene = SceneManager.GetActiveScene().name;
                    GlobeClass.OpenSceneSize = table.Rows[0]["scene_text"].ToString();
                    yield return SceneManager.LoadSceneAsync(scenenum, LoadSceneMode.Additive);
                }
                else
                {
                    PlanController.IsLoadPlan = false;
                    UguiWaitingBox.Close();
                    UguiMessageBox.Show("提示", "该场景文件已经更新，无法还原方案！");
                }
            }
            else
            {
                // Each path that does not open the scene resets IsLoadPlan and closes the waiting
                // box.
                PlanController.IsLoadPlan = false;
                UguiWaitingBox.Close();
                UguiMessageBox.Show("提示", LoadFile.error);
            }
        }
    }
    /// <summary>
    /// 展示铺贴图
    /// </summary>
    /// <param name="Item"></param>
    public void ShowProductList(GameObject Item)
    {
        // Opens the paving view through ManagePaving.UserPaving, which its Awake must already have
        // set; the folder is the user plan path plus the plan name.
        string planNumber = Item.name.Split('*')[1];

        string planpath = GlobeClass.GetUserPlan_Path() + "/" + planNumber;
        ManagePaving.UserPaving.LoadPaving(planpath);
    }
    /// <summary>
    /// 分享截图
    /// </summary>
    /// <param name="Item"></param>
    public void SharePlanImage(GameObject Item)
    {
        string planNumber = Item.name.Split('*')[1];
        // There is no break, so every PlanItem with this name starts a share, and ShareImagePath
        // ends up as the last match's image path.
        for (int i = 0; i < Items.Count; i++)
        {
            PlanItem t = (PlanItem)Items[i];
            if (t.Plan_Name == planNumber)
            {
                ShareImagePath = t.Plan_Path + "/SceneImage.jpg";
                ShareController.CreatShare(ShareImagePath);
            }
        }
    }
}
