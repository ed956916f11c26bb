/*
 * Shows a paged list of scenes. Each slot shows a local thumbnail, number, area, a 360 label and
 * one state control. The active control records the slot's state: Delete means the scene file
 * exists locally, DownLoad means it can be queued, Waiting means it is queued, and DownLoadPanel
 * marks the slot the download controller tracks. Item_Click reads that state to open the scene or
 * queue its download. Each slot's name holds its scene ID, which the click, delete and big-image
 * paths read back.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System.Data;
using System.IO;
public class ProductScenePage : PageListBase
{
    public float ParentPadding;
    /// <summary>
    /// The view mode is set by the scene controller before items arrive, and Delete_Click compares
    /// it with "AllScene".
    /// </summary>
    public string Type=string.Empty;
    /// <summary>
    /// Returns a slot to an empty, hidden state so that a page with fewer scenes shows no
    /// leftovers.
    /// </summary>
    public override void ClearItem(GameObject Item)
    {
        Item.SetActive(false);
        Item.name = "SceneBase";
        Item.transform.FindChild("SceneNumber").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("DownLoad").gameObject.SetActive(false);
        Item.transform.FindChild("Delete").gameObject.SetActive(false);
        Item.transform.FindChild("Waiting").gameObject.SetActive(false);
        Item.transform.FindChild("SceneImage").GetComponent<RawImage>().texture =null;
        Item.transform.FindChild("Area/Text").GetComponent<Text>().text = string.Empty;
    }
    public override void NextPageAnimation(Transform transform,ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(-1000f, AnimSpeed).OnComplete((() =>
        {
            Complete();
        }));
    }
    public override void ProPageAnimation(Transform transform,ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(1000f, AnimSpeed).OnComplete((() =>
        {
            Complete();
        }));
    }
    public override void SetPageOrItems(ArrayList Items)
    {
        // Started and stopped by name, so a fill still running for an earlier page stops before
        // the slots are refilled.
        StopCoroutine("ILoadItems");
        StartCoroutine("ILoadItems", Items);
    }

    IEnumerator ILoadItems(ArrayList Items)
    {
        // Registers this page's list with the download controller and clears its tracked slot.
        // Only a slot on the new page that is mid-download then becomes DownSceneUI below.
        DownSceneController.Init.SceneList = List;
        DownSceneController.Init.DownSceneUI = null;
        yield return null;
        for (int i = 0; i < Items.Count; i++)
        {
            GameObjectItems[i].transform.FindChild("DownLoadPanel").gameObject.SetActive(false);
            SceneInformation scene = ((SceneInformation)Items[i]);
            try
            {
                // The thumbnail is read synchronously from the app file path, and the yield at the
                // end of the loop spreads the items one per frame.
                Texture2D texture = GlobeClass.LoadTextureByPath(GlobeClass.GetApp_FilePath() + "/" + scene.Scene_Image);
                if (File.Exists(GlobeClass.GetApp_FilePath() + "/" + scene.Scene_Path))
                {
                    // Downloaded scenes get one normal color and the Delete control. The others
                    // get grey and a control chosen from their download state.
                    GameObjectItems[i].GetComponent<ColorAnim>().SetNormalColor(new Color(121 / 255f, 70 / 255f, 49 / 255f));
                    GameObjectItems[i].transform.FindChild("DownLoad").gameObject.SetActive(false);
                    GameObjectItems[i].transform.FindChild("Waiting").gameObject.SetActive(false);
                    GameObjectItems[i].transform.FindChild("Delete").gameObject.SetActive(true);
                }
                else
                {
                    GameObjectItems[i].GetComponent<ColorAnim>().SetNormalColor(new Color(100 / 255f, 100 / 255f, 100 / 255f));
                    // ExiteId decides the control: -2 shows DownLoad, 0 or -1 shows Waiting, and
                    // any other value makes this slot the tracked DownSceneUI and shows its
                    // progress panel.
                    int State = DownSceneController.Init.ExiteId(scene.Scene_ID);
                    if (State == -2)
                    {
                        GameObjectItems[i].transform.FindChild("DownLoad").gameObject.SetActive(true);
                        GameObjectItems[i].transform.FindChild("Waiting").gameObject.SetActive(false);
                    }
                    else if (State == 0 || State == -1)
                    {
                        GameObjectItems[i].transform.FindChild("DownLoad").gameObject.SetActive(false);
                        GameObjectItems[i].transform.FindChild("Waiting").gameObject.SetActive(true);
                    }
                    else
                    {
                        DownSceneController.Init.DownSceneUI = GameObjectItems[i].GetComponent<RectTransform>();
                        GameObjectItems[i].transform.FindChild("DownLoadPanel").gameObject.SetActive(true);
                        GameObjectItems[i].transform.FindChild("DownLoad").gameObject.SetActive(false);
                        GameObjectItems[i].transform.FindChild("Waiting").gameObject.SetActive(false);
                    }
                    GameObjectItems[i].transform.FindChild("Delete").gameObject.SetActive(false);
                }
                if (scene.Istour == "0")
                {
                    GameObjectItems[i].transform.FindChild("360Label").gameObject.SetActive(false);
                }
                else
                {
                    GameObjectItems[i].transform.FindChild("360Label").gameObject.SetActive(true);
                }

                GameObjectItems[i].transform.FindChild("Area").gameObject.SetActive(true);
                GameObjectItems[i].transform.FindChild("Area/Text").GetComponent<Text>().text = scene.Area + "m²";
                GameObjectItems[i].transform.Find("SceneImage").GetComponent<RawImage>().texture = texture;
                // Item_Click, Delete_Click and ShowBigImage read the scene ID stored here.
                GameObjectItems[i].name = scene.Scene_ID;
                GameObjectItems[i].transform.FindChild("SceneNumber").GetComponent<Text>().text ="编号："+ scene.Scene_Number;
                GameObjectItems[i].SetActive(true);
            }
            catch (UnityException ex)
            {
                Debug.Log(ex.Message);
            }
            yield return null;
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// An active Delete control means a local file exists, so the scene is opened, and an active
    /// DownLoad control queues the scene. A slot showing Waiting or the progress panel ignores the
    /// click.
    /// </summary>
    public void Item_Click(GameObject Item)
    {
        if (Item.transform.FindChild("Delete").gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadScene(Item));
        }
        else if (Item.transform.FindChild("DownLoad").gameObject.activeInHierarchy) {
            LoadSceneFile(Item.gameObject);
        }
        
    }

    private void LoadSceneFile(GameObject obj)
    {
        string SceneId = obj.name;
        // The scene number is recovered from the label by stripping the prefix that ILoadItems
        // added.
        string SceneName = obj.transform.FindChild("SceneNumber").GetComponent<Text>().text.Replace("编号：", string.Empty);
        obj.transform.FindChild("DownLoad").gameObject.SetActive(false);
        obj.transform.FindChild("Delete").gameObject.SetActive(false);
        // The slot switches to Waiting before AddDown, so Item_Click ignores further clicks while
        // the scene is queued.
        obj.transform.FindChild("Waiting").gameObject.SetActive(true);
        DownSceneController.Init.AddDown(SceneId, SceneName);
    }

    IEnumerator LoadScene(GameObject obj)
    {
        // The scene ID must match at least one row, and the first row supplies the path, number,
        // version and id.
        DataTable table = DataHelper.SelectSceneBySceneId(obj.name);
        string path = "file://" + GlobeClass.EscapeURL(GlobeClass.GetApp_FilePath() + "/" + table.Rows[0]["scene_path"].ToString());
        string Name = table.Rows[0]["scene_number"].ToString();
        UguiWaitingBox.Show("加载场景...");
        // Waiting one frame lets the waiting box appear before the file read starts.
        yield return null;
        using (WWW LoadFile = new WWW(path))
        {
            yield return LoadFile;
            if (string.IsNullOrEmpty(LoadFile.error))
            {
                // The file is parsed into a MySceneFile, and its embedded asset bundle is used
                // only when its Version equals the database's scene_version.
                MySceneFile msf = PressData.ByteToStruct(LoadFile.bytes);
                if (msf.Version == table.Rows[0]["scene_version"].ToString())
                {
                    SendMessageToServer.SendSceneMessage(table.Rows[0]["id"].ToString());

                    // The bundle is kept on PeiZhuanController and the current scene's name is
                    // saved in HideScene. The scene named by scene_number is then loaded
                    // additively, so the current scene stays loaded.
                    PeiZhuanController.SceneTemp = AssetBundle.LoadFromMemory(msf.AbByte);
                    GlobeClass.HideScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
                    GlobeClass.OpenSceneName = Name;
                    GlobeClass.OpenSceneSize = table.Rows[0]["scene_text"].ToString();  
                    yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(Name, UnityEngine.SceneManagement.LoadSceneMode.Additive);   
                }
                else
                {
                    UguiWaitingBox.Close();
                    //////开启更新
                    UguiMessageBox.Show("提示", "该文件已经更新，是否需要更新？", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
                    {
                        // Confirming deletes the outdated local file and queues a fresh download
                        // through LoadSceneFile, and cancelling leaves the file in place.
                        if (Ubtn == UguiMessageButton.Ok)
                        {
                            File.Delete(GlobeClass.GetApp_FilePath() + "/" + table.Rows[0]["scene_path"].ToString());
                            LoadSceneFile(obj);
                        }
                    });
                }
            }
            else
            {
                UguiWaitingBox.Close();
                UguiMessageBox.Show("提示", "LoadSceneError:" + LoadFile.error);
            }
        }
    }

    public void Delete_Click(GameObject Item) 
    {
        UguiMessageBox.Show("提示", "您确定要删除该场景文件吗", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton MessageButton) =>
        {
            if (MessageButton == UguiMessageButton.Ok)
            {
                string ObjId = Item.name;
                // The slot's index in Items picks the scene whose file is deleted.
                int CurrentItemIndex = GetIndexInItems(Item);
                // Any exception from the lookup or from File.Delete is caught and reported as a
                // delete failure.
                try
                {
                    SceneInformation scene = (SceneInformation)Items[CurrentItemIndex];
                    File.Delete(GlobeClass.GetApp_FilePath() + "/" + scene.Scene_Path);
                    // In "AllScene" the scene still belongs in the list, so only its controls flip
                    // back to DownLoad. In any other view the slot is removed through DeleteItem.
                    if (Type == "AllScene")
                    {
                        Item.transform.FindChild("DownLoad").gameObject.SetActive(true);
                        Item.transform.FindChild("Delete").gameObject.SetActive(false);
                    }
                    else
                    {
                        DeleteItem(Item);
                    }
                }
                catch
                {
                    UguiMessageBox.Show("提示", "删除失败");
                }
            }
        });
        // Runs as soon as the box is shown, without waiting for the answer, and sends the slot a
        // pointer-exit so its hover handlers react as if the pointer had left.
        ExecuteEvents.Execute<IPointerExitHandler>(Item, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
    }

    public override void DeleteFirstItem(GameObject Item)
    {
          ClearItem(Item);
    }
    /// <summary>
    /// Shifts the slots from index onward up by one, copying each from the next slot while
    /// ItemsIndex stays inside Items. The last slot is refilled from Items[ItemsIndex] by
    /// IDeleteUpdateItems, and when the items run out the current slot is cleared and the loop
    /// stops. With pageItems 8, index 5, ItemsIndex 10 and 12 items: slots 5 and 6 copy slots 6 and
    /// 7, then ItemsIndex reaches 12 and slot 7 is cleared.
    /// </summary>
    public override void DeleteUpdateItems(int index, int ItemsIndex)
    {
        for (int i = index; i < pageItems; i++)
        {
            if (ItemsIndex < Items.Count)
            {
                if (i < pageItems - 1)
                {
                    GameObjectItems[i].name = GameObjectItems[i + 1].name;
                    // Each shifted slot takes the Delete state instead of copying the next slot's
                    // controls.
                    GameObjectItems[i].transform.FindChild("DownLoad").gameObject.SetActive(false);
                    GameObjectItems[i].transform.FindChild("Delete").gameObject.SetActive(true);
                    GameObjectItems[i].transform.FindChild("Waiting").gameObject.SetActive(false);
                    GameObjectItems[i].transform.FindChild("360Label").gameObject.SetActive(GameObjectItems[i + 1].transform.FindChild("360Label").gameObject.activeSelf);
                    GameObjectItems[i].transform.FindChild("Area").gameObject.SetActive(GameObjectItems[i + 1].transform.FindChild("Area").gameObject.activeSelf);
                    GameObjectItems[i].transform.FindChild("Area/Text").GetComponent<Text>().text = GameObjectItems[i + 1].transform.FindChild("Area/Text").GetComponent<Text>().text;
                    GameObjectItems[i].transform.FindChild("SceneNumber").GetComponent<Text>().text = GameObjectItems[i + 1].transform.FindChild("SceneNumber").GetComponent<Text>().text;
                    GameObjectItems[i].transform.FindChild("SceneImage").GetComponent<RawImage>().texture = GameObjectItems[i + 1].transform.FindChild("SceneImage").GetComponent<RawImage>().texture;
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
    /// Fills the last slot's text and controls at once, then loads its thumbnail from the local
    /// image file. If that load fails, the slot keeps its previous texture.
    /// </summary>
    IEnumerator IDeleteUpdateItems(int ItemIndex)
    {
        SceneInformation scene = (SceneInformation)Items[ItemIndex];
        GameObjectItems[pageItems - 1].name = scene.Scene_ID;
        if (scene.Istour == "0")
        {
            GameObjectItems[pageItems - 1].transform.FindChild("360Label").gameObject.SetActive(false);
        }
        else
        {
            GameObjectItems[pageItems - 1].transform.FindChild("360Label").gameObject.SetActive(true);
        }
        GameObjectItems[pageItems - 1].transform.FindChild("SceneNumber").GetComponent<Text>().text = "编号：" + scene.Scene_Number;
        GameObjectItems[pageItems - 1].transform.FindChild("Area").gameObject.SetActive(true);
        GameObjectItems[pageItems - 1].transform.FindChild("Area/Text").GetComponent<Text>().text = scene.Area + "m²";
        GameObjectItems[pageItems - 1].transform.FindChild("DownLoad").gameObject.SetActive(false);
        GameObjectItems[pageItems - 1].transform.FindChild("Waiting").gameObject.SetActive(false);
        GameObjectItems[pageItems - 1].transform.FindChild("Delete").gameObject.SetActive(true);
        GameObjectItems[pageItems - 1].SetActive(true);    
        yield return null;
        WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetApp_FilePath() + "/" + scene.Scene_Image));
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            GameObjectItems[pageItems - 1].transform.FindChild("SceneImage").GetComponent<RawImage>().texture = LoadTexture.texture;
        }
        LoadTexture.Dispose();
    }

    public void ShowBigImage(GameObject Item) 
    {
        string ObjId = Item.name;
        // Large images are cached in the temp folder as the scene ID plus ".jpg", so only the
        // first view fetches one from the server.
        string FileName = GlobeClass.GetApp_Temp() + "/" + ObjId + ".jpg";
        if (File.Exists(FileName))
        {
            uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(FileName), Item.transform.FindChild("SceneNumber").GetComponent<Text>().text);
        }else{
            StartCoroutine(LoadBigImage(ObjId, FileName, Item.transform.FindChild("SceneNumber").GetComponent<Text>().text));
        }
        // As in Delete_Click, the slot is sent a pointer-exit right after the request starts.
        ExecuteEvents.Execute<IPointerExitHandler>(Item, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
    }
    IEnumerator LoadBigImage(string Id, string ImagePath, string TitleText)
    {
        UguiWaitingBox.Show("获取数据...");
        WWWForm message = new WWWForm();
        message.AddField("a", "showsceneimage");
        message.AddField("sceneid", Id);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // A body of the literal text "null" means the server has no image. Anything else is
            // written to the cache path and then shown.
            if (NetworkObject.text == "null")
            {
                UguiMessageBox.Show("提示", "没有找到文件");
            }
            else
            {
                // A failure writing the file or opening the viewer is reported as a fetch failure.
                try
                {
                    File.WriteAllBytes(ImagePath, NetworkObject.bytes);
                    uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(ImagePath), TitleText);
                }
                catch
                {
                    UguiMessageBox.Show("提示", "文件获取失败");
                }
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "文件获取失败,请检查网络连接");
        }

    }
}
