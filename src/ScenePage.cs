/*
 * Shows scenes as a paged grid of tiles, four per row, and lets the user open, download, delete
 * and mark them as favourites. AdaptiveScreen fits the number of rows to the free height, sizes
 * the list, and loads the favourite ids from an XML file into CollectionTable. SetPageOrItems
 * restarts a coroutine that fills the tiles with each scene's download state, image, click count
 * and favourite toggle. Deleting a tile shifts the later tiles up one place and loads the next
 * item into the last tile. Favourite changes update both CollectionTable and the XML file, and
 * IsSetItems makes toggle events raised by code, not by the user, count for nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScenePage : PageListBase
{
    /// <summary>
    /// Extra height taken off the free height in AdaptiveScreen, so a larger value can leave fewer
    /// rows.
    /// </summary>
    public float ParentPadding;

    /// <summary>
    /// "AllScene" keeps a tile on the page after its file is deleted and shows its download button
    /// again; any other value removes the tile from the list.
    /// </summary>
    public string Type = string.Empty;

    /// <summary>
    /// Set of favourite scene ids held as keys with null values, loaded from the XML file and kept
    /// in step with it.
    /// </summary>
    public Hashtable CollectionTable;

    /// <summary>
    /// True while code writes to tiles; Collection_ValueChange ignores toggle events while it is
    /// set.
    /// </summary>
    private bool IsSetItems;

    public override void AdaptiveScreen()
    {
        GridLayoutGroup Layout = List.GetComponent<GridLayoutGroup>();

        float FreeHeight = GlobeClass.GetScaleSceneHeight() - Mathf.Abs(GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(GetComponent<RectTransform>().offsetMin.y) - ParentPadding;

        // Rows that fit with their spacing. Example: free height 840, cell 150, spacing 20 gives
        // floor(840 / 170) = 4 rows, leaving 160.
        int Row = Mathf.FloorToInt(FreeHeight / (Layout.cellSize.y + Layout.spacing.y));

        // The leftover counts as one more row when it holds a full cell, as the last row needs no
        // spacing below it: 160 > 150 gives 5 rows.
        if (FreeHeight - (Layout.cellSize.y + Layout.spacing.y) * Row > Layout.cellSize.y)
        {
            Row++;
        }

        // The column count is fixed at four, so 5 rows give 20 tiles per page.
        pageItems = Row * 4;

        // Four cells and the three gaps between them, plus the grid padding; the height is built
        // the same way from the row count.
        float ListWidth = 4 * Layout.cellSize.x + 3 * Layout.spacing.x + Layout.padding.left + Layout.padding.right;

        float ListHeight = Row * Layout.cellSize.y + (Row - 1) * Layout.spacing.y + Layout.padding.top + Layout.padding.bottom;

        List.sizeDelta = new Vector2(ListWidth, ListHeight);

        // The favourites are read again each time the layout adapts.
        LoadCollectionTable();
    }

    private string GetXmlPath()
    {
        return GlobeClass.GetUser_FilePath() + "/SceneCollection.xml";
    }

    private void LoadCollectionTable()
    {
        string Path = GetXmlPath();

        // An empty "note" root is written first, so the load and the root lookup below find a
        // document to work on.
        if (File.Exists(Path) == false)
        {
            string Line = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><note></note>";
            File.WriteAllText(Path, Line);
        }

        XmlDocument Doc = new XmlDocument();
        Doc.Load(Path);

        XmlNodeList NoteList = Doc.SelectSingleNode("note").ChildNodes;

        CollectionTable = new Hashtable();

        // Every child's id attribute is taken, and an id listed twice is added only once, because
        // Hashtable.Add throws on a duplicate key.
        foreach (XmlNode Node in NoteList)
        {
            if (CollectionTable.Contains(Node.Attributes["id"].Value) == false)
            {
                CollectionTable.Add(Node.Attributes["id"].Value, null);
            }
        }
    }

    /// <summary>
    /// Returns a tile to an empty, hidden state. IsSetItems is raised while the toggle is switched
    /// off, so clearing a tile does not remove a favourite.
    /// </summary>
    public override void ClearItem(GameObject Item)
    {
        IsSetItems = true;
        Item.SetActive(false);
        Item.name = "SceneBase";
        Item.transform.FindChild("SceneNumber").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("Collection").GetComponent<Toggle>().isOn = false;
        Item.transform.FindChild("SceneText").GetComponent<Text>().text = string.Empty;
        Item.transform.FindChild("DownLoad").gameObject.SetActive(false);
        Item.transform.FindChild("Delete").gameObject.SetActive(false);
        Item.transform.FindChild("Waiting").gameObject.SetActive(false);
        Item.transform.FindChild("SceneImage").GetComponent<RawImage>().texture = null;
        Item.transform.FindChild("Area/Text").GetComponent<Text>().text = string.Empty;
        IsSetItems = false;
    }

    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides the list 1000 units left over AnimSpeed seconds and calls Complete when the tween
        // ends; ProPageAnimation slides it right.
        List.GetComponent<RectTransform>().DOLocalMoveX(-1000, AnimSpeed).OnComplete(() => { Complete(); });
    }

    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(1000, AnimSpeed).OnComplete(() => { Complete(); });
    }

    public override void SetPageOrItems(ArrayList Items)
    {
        // Stopping by name before starting cancels a fill still running for an earlier page, so
        // two fills never write to the same tiles. Stopping by name only works for a coroutine
        // that was started by name.
        StopCoroutine("ILoadItems");
        StartCoroutine("ILoadItems", Items);
    }

    /// <summary>
    /// Fills one tile per frame; IsSetItems stays true throughout so toggles set here do not count
    /// as user changes, and what the user toggled meanwhile is taken at the end.
    /// </summary>
    private IEnumerator ILoadItems(ArrayList Items)
    {
        IsSetItems = true;

        // The downloader is given the list and loses its progress tile; the loop hands it the tile
        // of the scene it is downloading, if that scene is on this page.
        DownSceneController.Init.SceneList = List;
        DownSceneController.Init.DownSceneUI = null;

        yield return null;

        for (int i = 0; i < Items.Count; i++)
        {
            var GameObject = GameObjectItems[i];
            GameObject.transform.FindChild("DownLoadPanel").gameObject.SetActive(false);
            var SceneInfo = (SceneInformation)Items[i];
            // Tile i shows item i. The toggle is set while IsSetItems is true, so it does not
            // count as a favourite change.
            GameObject.transform.FindChild("Collection").GetComponent<Toggle>().isOn = CollectionTable.Contains(SceneInfo.Scene_ID);
            try
            {
                Texture2D STexture = GlobeClass.LoadTextureByPath(GlobeClass.GetApp_FilePath() + "/" + SceneInfo.Scene_Image);
                // A scene counts as downloaded when its file exists under the app path; its tile
                // gets the brown colour and only the Delete button.
                if (File.Exists(GlobeClass.GetApp_FilePath() + "/" + SceneInfo.Scene_Path))
                {
                    GameObject.GetComponent<ColorAnim>().SetNormalColor(new Color(121f / 255f, 70f / 255f, 49f / 255f, 1f));
                    GameObject.transform.FindChild("DownLoad").gameObject.SetActive(false);
                    GameObject.transform.FindChild("Waiting").gameObject.SetActive(false);
                    GameObject.transform.FindChild("Delete").gameObject.SetActive(true);
                }
                else
                {
                    GameObject.GetComponent<ColorAnim>().SetNormalColor(new Color(100f / 255f, 100f / 255f, 100f / 255f, 1f));
                    // The queue state picks the buttons: -2 shows DownLoad, 0 or -1 shows Waiting,
                    // and any other value marks the scene being downloaded, whose tile becomes
                    // DownSceneUI and shows DownLoadPanel.
                    int State = DownSceneController.Init.ExiteId(SceneInfo.Scene_ID);
                    if (State == -2)
                    {
                        GameObject.transform.FindChild("DownLoad").gameObject.SetActive(true);
                        GameObject.transform.FindChild("Waiting").gameObject.SetActive(false);
                    }
                    else if (State == 0 || State == -1)
                    {
                        GameObject.transform.FindChild("DownLoad").gameObject.SetActive(false);
                        GameObject.transform.FindChild("Waiting").gameObject.SetActive(true);
                    }
                    else
                    {
                        DownSceneController.Init.DownSceneUI = GameObject.GetComponent<RectTransform>();
                        GameObject.transform.FindChild("DownLoadPanel").gameObject.SetActive(true);
                        GameObject.transform.FindChild("DownLoad").gameObject.SetActive(false);
                        GameObject.transform.FindChild("Waiting").gameObject.SetActive(false);
                    }

                    GameObject.transform.FindChild("Delete").gameObject.SetActive(false);

                }

                // Only an Istour of "0" hides the 360 label; any other value shows it.
                if (SceneInfo.Istour == "0")
                {
                    GameObject.transform.FindChild("360Label").gameObject.SetActive(false);
                }
                else
                {
                    GameObject.transform.FindChild("360Label").gameObject.SetActive(true);
                }

                // The click-count badge is shown only for scenes that have an entry in
                // SceneClicks.
                if (GlobeClass.SceneClicks.Contains(SceneInfo.Scene_ID))
                {
                    GameObject.transform.Find("ClickCount/Text").GetComponent<Text>().text = GlobeClass.SceneClicks[SceneInfo.Scene_ID].ToString();
                    GameObject.transform.Find("ClickCount").gameObject.SetActive(true);
                }
                else
                {
                    GameObject.transform.Find("ClickCount").gameObject.SetActive(false);
                }

                GameObject.transform.FindChild("Area").gameObject.SetActive(true);
                GameObject.transform.FindChild("Area/Text").GetComponent<Text>().text = SceneInfo.Area + "m²";

                GameObject.transform.Find("SceneImage").GetComponent<RawImage>().texture = STexture;
                GameObject.name = SceneInfo.Scene_ID;
                GameObject.transform.FindChild("SceneNumber").GetComponent<Text>().text = "编号：" + SceneInfo.Scene_Number;
                GameObject.transform.FindChild("SceneText").GetComponent<Text>().text = "尺寸：" + SceneInfo.Text;
                GameObject.SetActive(true);
            }
            catch (UnityException e)
            {
                Debug.Log(e.Message);
            }

            yield return null;
        }

        // Frees assets that no tile refers to any longer once the page is filled.
        Resources.UnloadUnusedAssets();

        IsSetItems = false;

        // A favourite that the user toggled on a filled tile while the page was still filling is
        // taken now; backwards, as taking one off in the favourites list shifts the tiles after it.
        for (int i = Items.Count - 1; i >= 0; i--)
        {
            Toggle Tog = GameObjectItems[i].transform.FindChild("Collection").GetComponent<Toggle>();
            if (GameObjectItems[i].activeSelf && Tog.isOn != CollectionTable.Contains(GameObjectItems[i].name))
            {
                Collection_ValueChange(Tog);
            }
        }
    }

    /// <summary>
    /// The visible button shows the tile's state: Delete means the scene is downloaded and is
    /// opened, DownLoad means it is queued for download, and a tile that is waiting does nothing.
    /// </summary>
    public void Item_Click(GameObject Item)
    {
        if (Item.transform.FindChild("Delete").gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadScene(Item));
        }
        else if (Item.transform.FindChild("DownLoad").gameObject.activeInHierarchy)
        {
            LoadSceneFile(Item.gameObject);
        }
    }

    private void LoadSceneFile(GameObject obj)
    {
        // The tile's name holds the scene id, and the number is read back by removing the prefix
        // that ILoadItems put before it.
        string Id = obj.name;
        string Number = obj.transform.FindChild("SceneNumber").GetComponent<Text>().text.Replace("编号：", string.Empty);
        obj.transform.FindChild("DownLoad").gameObject.SetActive(false);
        obj.transform.FindChild("Delete").gameObject.SetActive(false);
        // The tile switches to Waiting before the scene is queued.
        obj.transform.FindChild("Waiting").gameObject.SetActive(true);
        DownSceneController.Init.AddDown(Id, Number);
    }

    private IEnumerator LoadScene(GameObject obj)
    {
        // Reads the scene's database row by the tile's id and uses its first row for the path, the
        // scene name, the version and the id sent to the server.
        var table = DataHelper.SelectSceneBySceneId(obj.name);
        string path = "file://" + GlobeClass.EscapeURL(GlobeClass.GetApp_FilePath() + "/" + table.Rows[0]["scene_path"]);
        string Name = table.Rows[0]["scene_number"].ToString();

        UguiWaitingBox.Show("加载场景...");

        yield return null;

        using (WWW LoadFile = new WWW(path))
        {
            yield return LoadFile;

            if (string.IsNullOrEmpty(LoadFile.error))
            {
                MySceneFile mySceneFile = PressData.ByteToStruct(LoadFile.bytes);
                // The file's version must equal scene_version. If it does, the bundle is loaded
                // from memory and the scene named by scene_number is loaded additively, and the
                // name of the current scene is kept in HideScene.
                if (mySceneFile.Version == table.Rows[0]["scene_version"].ToString())
                {
                    SendMessageToServer.SendSceneMessage(table.Rows[0]["id"].ToString());
                    PeiZhuanController.SceneTemp = AssetBundle.LoadFromMemory(mySceneFile.AbByte);
                    GlobeClass.OpenSceneName = Name;

                    GlobeClass.HideScene = SceneManager.GetActiveScene().name;

                    GlobeClass.OpenSceneSize = table.Rows[0]["scene_text"].ToString();
                    yield return SceneManager.LoadSceneAsync(Name, LoadSceneMode.Additive);
                }
                else
                {
                    UguiWaitingBox.Close();

                    // If the user agrees, the outdated file is deleted and the download is queued
                    // again, which also switches the tile to Waiting.
                    UguiMessageBox.Show("提示", "该文件已经更新，是否需要更新？", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton Ubtn) =>
                    {
                        if (Ubtn == UguiMessageButton.Ok)
                        {
                            File.Delete(GlobeClass.GetApp_FilePath() + "/" + table.Rows[0]["scene_path"]);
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

    /// <summary>
    /// Asks for confirmation and then deletes the scene file found through the tile's position in
    /// Items. In "AllScene" the tile stays and shows DownLoad again; otherwise it is removed. Any
    /// exception shows a failure message.
    /// </summary>
    public void Delete_Click(GameObject Item)
    {
        UguiMessageBox.Show("提示", "您确定要删除该场景文件吗", UguiMessageButtonStyle.OkAndCanel, (UguiMessageButton MessageButton) =>
        {
            if (MessageButton == UguiMessageButton.Ok)
            {
                string Id = Item.name;
                int index = GetIndexInItems(Item);
                try
                {
                    var SceneInfo = (SceneInformation)Items[index];
                    File.Delete(GlobeClass.GetApp_FilePath() + "/" + SceneInfo.Scene_Path);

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

        // Runs right away, not inside the dialog callback, so the tile's hover state resets while
        // the dialog is open.
        ExecuteEvents.Execute(Item, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
    }

    public override void DeleteFirstItem(GameObject Item)
    {
        ClearItem(Item);
    }

    /// <summary>
    /// Moves the tiles from index onward one place back, copying each field, toggle and button
    /// state from the next tile, while ItemsIndex walks the Items in step. The last tile is filled
    /// from Items[ItemsIndex] by IDeleteUpdateItems. Once ItemsIndex reaches Items.Count, the
    /// current tile is cleared and the loop stops. Example: with 8 tiles and index 5, tile 6 moves
    /// to 5, tile 7 moves to 6, and tile 7 is loaded from Items.
    /// </summary>
    public override void DeleteUpdateItems(int index, int ItemsIndex)
    {
        IsSetItems = true;
        for (int i = index; i < pageItems; i++)
        {
            if (ItemsIndex < Items.Count)
            {
                if (i < pageItems - 1)
                {
                    GameObjectItems[i].name = GameObjectItems[i + 1].name;
                    // The toggle is copied while IsSetItems is true, so copying it does not add or
                    // remove a favourite.
                    GameObjectItems[i].transform.FindChild("Collection").GetComponent<Toggle>().isOn = GameObjectItems[i + 1].transform.FindChild("Collection").GetComponent<Toggle>().isOn;
                    // Shifted tiles take the next tile's download state, as in the favourites list
                    // a scene need not be downloaded.
                    GameObjectItems[i].transform.FindChild("DownLoad").gameObject.SetActive(GameObjectItems[i + 1].transform.FindChild("DownLoad").gameObject.activeSelf);
                    GameObjectItems[i].transform.FindChild("Delete").gameObject.SetActive(GameObjectItems[i + 1].transform.FindChild("Delete").gameObject.activeSelf);
                    GameObjectItems[i].transform.FindChild("Waiting").gameObject.SetActive(GameObjectItems[i + 1].transform.FindChild("Waiting").gameObject.activeSelf);
                    GameObjectItems[i].transform.FindChild("360Label").gameObject.SetActive(GameObjectItems[i + 1].transform.FindChild("360Label").gameObject.activeSelf);
                    GameObjectItems[i].transform.FindChild("Area").gameObject.SetActive(GameObjectItems[i + 1].transform.FindChild("Area").gameObject.activeSelf);
                    GameObjectItems[i].transform.FindChild("Area/Text").GetComponent<Text>().text = GameObjectItems[i + 1].transform.FindChild("Area/Text").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("ClickCount/Text").GetComponent<Text>().text = GameObjectItems[i + 1].transform.Find("ClickCount/Text").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("ClickCount").gameObject.SetActive(GameObjectItems[i + 1].transform.Find("ClickCount").gameObject.activeSelf);
                    GameObjectItems[i].transform.FindChild("SceneNumber").GetComponent<Text>().text = GameObjectItems[i + 1].transform.FindChild("SceneNumber").GetComponent<Text>().text;
                    GameObjectItems[i].transform.FindChild("SceneText").GetComponent<Text>().text = GameObjectItems[i + 1].transform.FindChild("SceneText").GetComponent<Text>().text;
                    // The texture is shared by reference, so the tiles show the same image until
                    // the last tile loads a new one.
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

        IsSetItems = false;
    }

    /// <summary>
    /// Fills the last tile's text, toggle, badges and buttons at once, then loads its image from
    /// disk a frame later. If the image fails to load, the tile keeps the texture it had.
    /// </summary>
    private IEnumerator IDeleteUpdateItems(int ItemIndex)
    {
        IsSetItems = true;
        var SceneInfo = (SceneInformation)Items[ItemIndex];
        GameObjectItems[pageItems - 1].transform.FindChild("Collection").GetComponent<Toggle>().isOn = CollectionTable.Contains(SceneInfo.Scene_ID);
        GameObjectItems[pageItems - 1].name = SceneInfo.Scene_ID;
        if (SceneInfo.Istour == "0")
        {
            GameObjectItems[pageItems - 1].transform.FindChild("360Label").gameObject.SetActive(false);
        }
        else
        {
            GameObjectItems[pageItems - 1].transform.FindChild("360Label").gameObject.SetActive(true);
        }
        GameObjectItems[pageItems - 1].transform.FindChild("SceneNumber").GetComponent<Text>().text = "编号：" + SceneInfo.Scene_Number;
        GameObjectItems[pageItems - 1].transform.FindChild("SceneText").GetComponent<Text>().text = "尺寸：" + SceneInfo.Text;
        GameObjectItems[pageItems - 1].transform.FindChild("Area").gameObject.SetActive(true);
        GameObjectItems[pageItems - 1].transform.FindChild("Area/Text").GetComponent<Text>().text = SceneInfo.Area + "m²";
        // The download state is read from the disk and the queue, as ILoadItems does.
        bool Downloaded = File.Exists(GlobeClass.GetApp_FilePath() + "/" + SceneInfo.Scene_Path);
        int State = DownSceneController.Init.ExiteId(SceneInfo.Scene_ID);
        // A downloaded scene shows only Delete. Otherwise -2 shows DownLoad, 0 or -1 shows
        // Waiting, and any other state shows none of the three and no DownLoadPanel.
        GameObjectItems[pageItems - 1].transform.FindChild("DownLoad").gameObject.SetActive(!Downloaded && State == -2);
        GameObjectItems[pageItems - 1].transform.FindChild("Waiting").gameObject.SetActive(!Downloaded && (State == 0 || State == -1));
        GameObjectItems[pageItems - 1].transform.FindChild("Delete").gameObject.SetActive(Downloaded);
        if (GlobeClass.SceneClicks.Contains(SceneInfo.Scene_ID))
        {
            GameObjectItems[pageItems - 1].transform.Find("ClickCount/Text").GetComponent<Text>().text = GlobeClass.SceneClicks[SceneInfo.Scene_ID].ToString();
            GameObjectItems[pageItems - 1].transform.Find("ClickCount").gameObject.SetActive(true);
        }
        else
        {
            GameObjectItems[pageItems - 1].transform.Find("ClickCount").gameObject.SetActive(false);
        }
        GameObjectItems[pageItems - 1].SetActive(true);

        yield return null;

        WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetApp_FilePath() + "/" + SceneInfo.Scene_Image));

        yield return LoadTexture;

        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            GameObjectItems[pageItems - 1].transform.FindChild("SceneImage").GetComponent<RawImage>().texture = LoadTexture.texture;
        }
        LoadTexture.Dispose();

        IsSetItems = false;
    }

    /// <summary>
    /// A large image is kept in the temp folder as the scene id with ".jpg". A cached file is shown
    /// at once; otherwise it is fetched.
    /// </summary>
    public void ShowBigImage(GameObject Item)
    {
        string Id = Item.name;
        string ImagePath = GlobeClass.GetApp_Temp() + "/" + Id + ".jpg";
        if (File.Exists(ImagePath))
        {
            uguiShowProduct.Show("file://" + GlobeClass.EscapeURL(ImagePath), Item.transform.FindChild("SceneNumber").GetComponent<Text>().text);
        }
        else
        {
            StartCoroutine(LoadBigImage(Id, ImagePath, Item.transform.FindChild("SceneNumber").GetComponent<Text>().text));
        }

        ExecuteEvents.Execute(Item, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
    }

    /// <summary>
    /// Posts "showsceneimage" and the scene id to the network API. A reply whose text is "null"
    /// means there is no image. Any other reply is written to the cache path and shown, and a
    /// failure to write or show it shows a message.
    /// </summary>
    private IEnumerator LoadBigImage(string Id, string ImagePath, string TitleText)
    {
        UguiWaitingBox.Show("获取数据...");
        var Message = new WWWForm();
        Message.AddField("a", "showsceneimage");
        Message.AddField("sceneid", Id);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, Message);

        yield return NetworkObject;

        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            if (NetworkObject.text == "null")
            {
                UguiMessageBox.Show("提示", "没有找到文件");
            }
            else
            {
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

    /// <summary>
    /// Sends a pointer exit to the tile first, and ignores toggles made by code while IsSetItems is
    /// set. The tile's name gives the scene id. Switching on adds a new favourite to the table and
    /// to the XML. Switching off removes a known favourite, and first deletes its tile when the
    /// favourites list is being shown. A toggle that already matches the table changes nothing.
    /// </summary>
    public void Collection_ValueChange(Toggle Tog)
    {
        ExecuteEvents.Execute(Tog.transform.parent.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);

        if (IsSetItems == false)
        {
            string SceneId = Tog.transform.parent.name;

            if (Tog.isOn)
            {
                if (CollectionTable.Contains(SceneId) == false)
                {
                    CollectionTable.Add(SceneId, null);
                    AddElement(SceneId);
                }
            }
            else
            {
                if (CollectionTable.Contains(SceneId))
                {
                    if (PeiZhuanController.Init.ShowCollection)
                    {
                        DeleteItem(Tog.transform.parent.gameObject);
                    }

                    CollectionTable.Remove(SceneId);
                    DeleteElement(SceneId);
                }
            }
        }
    }

    /// <summary>
    /// Each call loads the whole file, adds an "xml" element with the id under "note" and saves it;
    /// it does not check for duplicates, as Collection_ValueChange checks CollectionTable first.
    /// </summary>
    public void AddElement(string Id)
    {
        string Path = GetXmlPath();
        XmlDocument Doc = new XmlDocument();
        Doc.Load(Path);
        XmlNode NoteObject = Doc.SelectSingleNode("note");
        XmlElement XmlObj = Doc.CreateElement("xml");
        XmlObj.SetAttribute("id", Id);
        NoteObject.AppendChild(XmlObj);
        Doc.Save(Path);
    }

    /// <summary>
    /// Removes only the first child whose id matches and stops right after the removal, so it does
    /// not go on over the changed child list. The file is saved even when no child matched.
    /// </summary>
    public void DeleteElement(string Id)
    {
        string Path = GetXmlPath();
        XmlDocument Doc = new XmlDocument();
        Doc.Load(Path);
        XmlNode NoteObject = Doc.SelectSingleNode("note");
        XmlNodeList XmlObject = NoteObject.ChildNodes;
        foreach (XmlNode node in XmlObject)
        {
            if (node.Attributes["id"].Value == Id)
            {
                NoteObject.RemoveChild(node);
                break;
            }
        }

        Doc.Save(Path);
    }
}
