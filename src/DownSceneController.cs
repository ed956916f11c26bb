/*
 * Keeps a queue of scene downloads that is saved in DownList.xml. The queue is shown as rows of an
 * optional list window, with row i standing for DownQueue[i], and as tiles of the scene list.
 * Awake loads the saved queue; StartDown downloads the head entry, writes it to disk, drops or
 * requeues it, and then runs itself again for the new head. AddDown and DeleteDownBase change the
 * file, the queue and the rows together. StopDownLoad aborts the request and stops the chain, and
 * StartDownLoad resets all entries to waiting and restarts it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
/// <summary>
/// 保存下载信息
/// </summary>
public struct DownScene
{
    /// <summary>
    /// 场景编号
    /// </summary>
    public string Id;
    /// <summary>
    /// 场景名
    /// </summary>
    public string SceneNumber;
    /// <summary>
    /// 状态值
    /// </summary>
    public int State;
    public DownScene(string _id, string _scenenumber, int _state)
    {
        this.Id = _id;
        this.SceneNumber = _scenenumber;
        this.State = _state;
    }
}
public class DownSceneController : MonoBehaviour
{
    public static DownSceneController Init;
    /// <summary>
    /// Request for the current head entry. It stays assigned after it finishes, so Update keeps
    /// writing its last progress to whatever row and tile are still referenced.
    /// </summary>
    private UnityWebRequest NetWorkObject;
    /// <summary>
    /// Content transform of the open list window. Once CloseList destroys the canvas, Unity's
    /// overloaded null test treats this as null, so the List != null checks skip the rows.
    /// </summary>
    private RectTransform List;
    private GameObject DownUI;                                      //下载列表上的下载单项UI
    /// <summary>
    /// 场景列表
    /// </summary>
    public RectTransform SceneList;    
    /// <summary>
    /// StartDown sets this to the scene-list tile of the head entry, and Update drains the tile's
    /// fill image as progress rises.
    /// </summary>
    public RectTransform DownSceneUI;                               //场景列表上正在下载或者等待下载的UI
    /// <summary>
    /// Queue of boxed DownScene structs. Index 0 is always the item being worked on. State is 0 for
    /// waiting, 1 for downloading and -1 for failed. Because the structs are boxed, a change must
    /// be written back with DownQueue[i] = Item.
    /// </summary>
    public ArrayList DownQueue = new ArrayList();
    /// <summary>
    /// True while a download chain is running. StopDownLoad clears it, and the failure branch of
    /// StartDown only requeues an entry while it is still set.
    /// </summary>
    private bool IsStartDown;
    private GameObject DownCanvasUI;

    private void Awake()
    {
        // Only the first instance registers itself, persists across scene loads and loads the
        // saved queue; a later instance does nothing here.
        if (Init == null)
        {
            Init = this;
            DontDestroyOnLoad(gameObject);
            GetListXML();       //初始化时获取下载列表
        }
    }
    /// <summary>
    /// 开始下载
    /// </summary>
    /// <param name="Btn"></param>
    public void StartDownLoad(Button Btn)
    {
        if (DownQueue.Count > 0)       //当下载列表中有内容时
        {
            // On a local network the download starts at once, and on mobile data only after the
            // user confirms. With no connection the button does nothing.
            if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)       //判断网络状况
            {
                for (int i = 0; i < DownQueue.Count; i++)
                {
                    DownScene Item = (DownScene)DownQueue[i];
                    // Failed entries are reset to waiting as well, so the chain retries them
                    // instead of stopping when one reaches the head.
                    Item.State = 0;
                    DownQueue[i] = Item;
                    if (List != null && List.FindChild(Item.Id) != null)
                    {
                        List.FindChild(Item.Id).FindChild("State").gameObject.SetActive(true);
                        List.FindChild(Item.Id).FindChild("State").GetComponent<Text>().text = "等待中...";
                        List.FindChild(Item.Id).FindChild("Slider").gameObject.SetActive(false);
                        List.FindChild(Item.Id).FindChild("Edit/DeleteBtn").gameObject.SetActive(true);
                    }
                }
                DownCanvasUI.transform.FindChild("UI/Window/Bottom/StopBtn").gameObject.SetActive(true);
                // Started by name so that StopCoroutine("StartDown") in StopDownLoad can stop it.
                StartCoroutine("StartDown");
                Btn.gameObject.SetActive(false);
            }
            else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                // The dialog callback repeats the local-network steps only when Ok is chosen;
                // Cancel leaves every entry's state unchanged.
                UguiMessageBox.Show("提示", "您当前使用的是移动数据连接，需要耗费流量，是否要开启下载？", UguiMessageButtonStyle.OkAndCanel,
                (UguiMessageButton Ubtn) =>
                {
                    if (Ubtn == UguiMessageButton.Ok)
                    {
                        for (int i = 0; i < DownQueue.Count; i++)
                        {
                            DownScene Item = (DownScene)DownQueue[i];
                            Item.State = 0;
                            DownQueue[i] = Item;
                            if (List != null && List.FindChild(Item.Id) != null)
                            {
                                List.FindChild(Item.Id).FindChild("State").gameObject.SetActive(true);
                                List.FindChild(Item.Id).FindChild("State").GetComponent<Text>().text = "等待中...";
                                List.FindChild(Item.Id).FindChild("Slider").gameObject.SetActive(false);
                                List.FindChild(Item.Id).FindChild("Edit/DeleteBtn").gameObject.SetActive(true);
                            }
                        }
                        DownCanvasUI.transform.FindChild("UI/Window/Bottom/StopBtn").gameObject.SetActive(true);
                        StartCoroutine("StartDown");
                        Btn.gameObject.SetActive(false);
                    }
                }
            );
            }
        }
    }
    /// <summary>
    /// 停止下载
    /// </summary>
    /// <param name="Btn"></param>
    public void StopDownLoad(Button Btn)
    {
        // Precondition: the list window is open and the queue is non-empty. List and DownQueue[0] are
        // used without a null or count check.
        if (List.GetChild(0) != null)
        {
            // Row 0 is the head entry's row, which was showing the slider. It returns to the
            // waiting look, with its delete button usable again.
            List.GetChild(0).FindChild("State").gameObject.SetActive(true);
            List.GetChild(0).FindChild("Edit/DeleteBtn").gameObject.SetActive(true);
            List.GetChild(0).FindChild("State").GetComponent<Text>().text = "等待中...";
            List.GetChild(0).FindChild("Slider").gameObject.SetActive(false);
        }
        if (DownSceneUI != null)
        {
            DownSceneUI.FindChild("DownLoadPanel").gameObject.SetActive(false);
            DownSceneUI.FindChild("DownLoad").gameObject.SetActive(false);
            DownSceneUI.FindChild("Waiting").gameObject.SetActive(true);
            DownSceneUI.FindChild("Delete").gameObject.SetActive(false);
        }
        // The head stays first in the queue as waiting, so the next start downloads it again from
        // the beginning.
        DownScene Ds = (DownScene)DownQueue[0];
        Ds.State = 0;
        DownQueue[0] = Ds;
        DownCanvasUI.transform.FindChild("UI/Window/Bottom/StartBtn").gameObject.SetActive(true);
        Btn.gameObject.SetActive(false);
        // This needs a request already created by StartDown, and the partly received data is
        // dropped.
        NetWorkObject.Abort();
        // If StartDown resumes after the abort, this flag being false keeps its failure branch
        // from marking the entry failed.
        IsStartDown = false;
        StopCoroutine("StartDown");
    }
    /// <summary>
    /// 删除下载列表上的下载选项
    /// </summary>
    /// <param name="Btn"></param>
    public void DeleteDownBase(Button Btn)
    {
        // The button sits at Row/Edit/DeleteBtn, so two parents up is the row, and the row's name
        // is the scene id.
        string SceneId = Btn.transform.parent.parent.name;
        for (int i = 0; i < DownQueue.Count; i++)
        {
            if (((DownScene)DownQueue[i]).Id == SceneId)
            {
                DownQueue.RemoveAt(i);
                // Detaching first takes the row out of List at once, because Destroy only takes
                // effect at the end of the frame and GetChild(0) would otherwise still find it.
                Btn.transform.parent.parent.parent = null;
                DeleteElement(SceneId);
                Destroy(Btn.transform.parent.parent.gameObject);
                if(SceneList!=null&& SceneList.FindChild(SceneId) != null)
                {
                    // The scene tile gets its download button back, so the scene can be queued
                    // again.
                    SceneList.FindChild(SceneId+ "/DownLoad").gameObject.SetActive(true);
                    SceneList.FindChild(SceneId + "/Waiting").gameObject.SetActive(false);
                }
                break;
            }
        }
    }
    /// <summary>
    /// 关闭下载列表
    /// </summary>
    /// <param name="Btn"></param>
    public void CloseList(Button Btn)
    {
        // Only the canvas is destroyed; the queue and any running download carry on.
        Destroy(DownCanvasUI);
    }
    /// <summary>
    /// 显示下载列表
    /// </summary>
    public void ShowDownSceneList()
    {
        // Each call builds a fresh window from the DownListCanvas prefab and points List at its
        // content.
        GameObject ListCanvas = (GameObject)Instantiate(Resources.Load("DownListCanvas"));
        //获取UI引用
        List = ListCanvas.transform.FindChild("UI/Window/ScrollView/Viewport/Content").GetComponent<RectTransform>();
        ListCanvas.transform.FindChild("UI/Window/Title/Close").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(CloseList);
        ListCanvas.transform.FindChild("UI/Window/Bottom/StartBtn").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(StartDownLoad);
        ListCanvas.transform.FindChild("UI/Window/Bottom/StopBtn").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(StopDownLoad);
        //控制下载按钮和暂停按钮显示
        if (DownQueue.Count > 0)
        {
            // With a non-empty queue the window offers Stop while a chain runs and Start
            // otherwise. An empty queue shows neither button.
            if (IsStartDown)
            {
                ListCanvas.transform.FindChild("UI/Window/Bottom/StartBtn").gameObject.SetActive(false);
                ListCanvas.transform.FindChild("UI/Window/Bottom/StopBtn").gameObject.SetActive(true);
            }
            else
            {
                ListCanvas.transform.FindChild("UI/Window/Bottom/StartBtn").gameObject.SetActive(true);
                ListCanvas.transform.FindChild("UI/Window/Bottom/StopBtn").gameObject.SetActive(false);
            }
        }
        else
        {
            ListCanvas.transform.FindChild("UI/Window/Bottom/StartBtn").gameObject.SetActive(false);
            ListCanvas.transform.FindChild("UI/Window/Bottom/StopBtn").gameObject.SetActive(false);
        }
        DownCanvasUI = ListCanvas;
        // One row is built per queue entry, in queue order. This keeps List.GetChild(0) matched to
        // DownQueue[0].
        for (int i = 0; i < DownQueue.Count; i++)
        {
            DownScene Item = (DownScene)DownQueue[i];
            // A downloading row shows the slider and hides delete. DownUI points at this row so
            // Update drives its slider.
            if (Item.State == 1)           //正在下载
            {
                GameObject Down = (GameObject)Instantiate(Resources.Load("DownBase"));
                Down.name = Item.Id;
                Down.transform.FindChild("SceneNumber").GetComponent<Text>().text = Item.SceneNumber;
                Down.transform.FindChild("State").gameObject.SetActive(false);
                Down.transform.FindChild("Slider").gameObject.SetActive(true);
                Down.transform.FindChild("Edit/DeleteBtn").gameObject.SetActive(false);
                Down.transform.FindChild("Edit/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(DeleteDownBase);
                DownUI = Down;
                Down.transform.SetParent(List, false);
            }
            else if (Item.State == 0)      //还在等待中
            {
                GameObject Down = (GameObject)Instantiate(Resources.Load("DownBase"));
                Down.name = Item.Id;
                Down.transform.FindChild("SceneNumber").GetComponent<Text>().text = Item.SceneNumber;
                Down.transform.FindChild("State").gameObject.SetActive(true);
                Down.transform.FindChild("State").GetComponent<Text>().text = "等待中...";
                Down.transform.FindChild("Slider").gameObject.SetActive(false);
                Down.transform.FindChild("Edit/DeleteBtn").gameObject.SetActive(true);
                Down.transform.FindChild("Edit/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(DeleteDownBase);
                Down.transform.SetParent(List, false);
            }
            else if (Item.State == -1)     //下载失败
            {
                // Failed entries sit at the end of the queue and keep their delete button, so they
                // can be removed before a retry.
                GameObject Down = (GameObject)Instantiate(Resources.Load("DownBase"));
                Down.name = Item.Id;
                Down.transform.FindChild("SceneNumber").GetComponent<Text>().text = Item.SceneNumber;
                Down.transform.FindChild("State").gameObject.SetActive(true);
                Down.transform.FindChild("State").GetComponent<Text>().text = "下载失败！";
                Down.transform.FindChild("Slider").gameObject.SetActive(false);
                Down.transform.FindChild("Edit/DeleteBtn").gameObject.SetActive(true);
                Down.transform.FindChild("Edit/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(DeleteDownBase);
                Down.transform.SetParent(List, false);
            }
        }
    }
    /// <summary>
    /// 判断是否存在在下载列表上
    /// </summary>
    /// <param name="Id"></param>
    /// <returns></returns>
    public int ExiteId(string Id)
    {
        // Linear search by id that returns the state of the first match.
        for (int i = 0; i < DownQueue.Count; i++)
        {
            DownScene Item = (DownScene)DownQueue[i];
            if (Item.Id == Id)
            {
                return Item.State;
            }
        }
        // -2 means the id is not queued, which keeps it apart from the states 1, 0 and -1.
        return -2;
    }
    /// <summary>
    /// 刷新滚动条
    /// </summary>
    private void Update()
    {
        // Runs every frame while a request exists, and downloadProgress runs from 0 to 1.
        if (DownUI != null && NetWorkObject!= null)
        {
            DownUI.transform.FindChild("Slider").GetComponent<Slider>().value = NetWorkObject.downloadProgress;
        }
        if (DownSceneUI != null && NetWorkObject != null)
        {
            // The tile's fill shows the part still to come: at progress 0.25, fillAmount is 0.75.
            DownSceneUI.FindChild("DownLoadPanel/FillArea").GetComponent<Image>().fillAmount = 1 - NetWorkObject.downloadProgress;
        }
    }
    /// <summary>
    /// 获取下载列表
    /// </summary>
    public void GetListXML()
    {
        // When the file is missing, an empty note root is written first, so the load below and
        // AddElement find it.
        string localpath = GlobeClass.GetApp_FilePath() + "/DownList.xml";
        if(!System.IO.File.Exists(localpath))
        {
            string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><note></note>";
            System.IO.File.WriteAllText(localpath, xml);
        }
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(localpath);
        XmlNodeList nodeList = xmlDoc.SelectSingleNode("note").ChildNodes;
        for (int i = 0; i < nodeList.Count; i++)
        {
            // Every child of note becomes an entry with state 0, in file order, so entries that
            // failed before are waiting again after a restart. Each child needs id and scenenumber
            // attributes.
            DownQueue.Add(new DownScene(nodeList[i].Attributes["id"].Value, nodeList[i].Attributes["scenenumber"].Value,0));
        }
        if(DownQueue.Count>0)
        {
            // Only a local-network connection starts downloads on its own; otherwise the user
            // starts them from the list window.
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                StartCoroutine("StartDown");
            }
        }
    }
    /// <summary>
    /// 开始下载
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartDown()
    {
        // With an empty queue the coroutine ends at once.
        if (DownQueue.Count > 0)
        {
            DownScene Item = (DownScene)DownQueue[0];
            // Failures are moved to the end, so a failed entry reaching the head stops the chain
            // in the else branch. For example, [A, B] with A failing becomes [B, A(-1)], and once
            // B succeeds, [A(-1)] stops it.
            if (Item.State != -1)
            {
                if (List != null)
                {
                    // This assumes the list's first row belongs to the head entry, which is true
                    // because rows are kept in queue order.
                    DownUI = List.GetChild(0).gameObject; 
                    DownUI.transform.FindChild("State").gameObject.SetActive(false);
                    DownUI.transform.FindChild("Slider").gameObject.SetActive(true);
                    DownUI.transform.FindChild("Edit/DeleteBtn").gameObject.SetActive(false);
                }
                if (SceneList != null && SceneList.FindChild(Item.Id) != null)
                {
                    DownSceneUI = SceneList.FindChild(Item.Id).GetComponent<RectTransform>();
                    DownSceneUI.FindChild("DownLoadPanel").gameObject.SetActive(true);
                    DownSceneUI.FindChild("DownLoad").gameObject.SetActive(false);
                    DownSceneUI.FindChild("Waiting").gameObject.SetActive(false);
                    DownSceneUI.FindChild("Delete").gameObject.SetActive(false);
                }
                // The entry is marked downloading before the request starts, so a list window
                // opened meanwhile shows it with a slider.
                Item.State = 1;
                DownQueue[0] = Item;
                IsStartDown = true;
                // The scene's URL, version and file path come from the database row for this id.
                // With no row, the entry is dropped as if finished in the else branch below.
                System.Data.DataTable Table = DataHelper.SelectSceneBySceneId(Item.Id);
                if (Table.Rows.Count > 0)
                {
                    //开始下载的操作
                    string SceneNumber = Table.Rows[0]["scene_number"].ToString();  
                    string SceneUrl = Table.Rows[0]["scene_url"].ToString();
                    string SceneVersion = Table.Rows[0]["scene_version"].ToString();
                    string ScenePath = GlobeClass.GetApp_FilePath() + "/" + Table.Rows[0]["scene_path"].ToString();

                    // The previous item's request is released before it is replaced.
                    if (NetWorkObject != null) NetWorkObject.Dispose();
                    NetWorkObject = UnityWebRequest.Get(SceneUrl);
                    // The coroutine waits here until the request completes or is aborted.
                    yield return NetWorkObject.Send();
                    // Success needs both no transport error and status 200. Any other status, such
                    // as 404, takes the failure branch.
                    if (string.IsNullOrEmpty(NetWorkObject.error) && NetWorkObject.responseCode == 200)
                    {
                        // The response body and the scene_version value are packed with
                        // PressData.StructToByte and written over any file already at ScenePath.
                        System.IO.File.WriteAllBytes(ScenePath, PressData.StructToByte(new MySceneFile(NetWorkObject.downloadHandler.data, Table.Rows[0]["scene_version"].ToString())));
                        // On success the entry leaves the queue, the file and the list, and its
                        // tile switches to the delete state with a new normal color.
                        DownQueue.RemoveAt(0);
                        DeleteElement(Item.Id);
                        if (DownUI != null)
                        {
                            DownUI.transform.parent = null;
                            Destroy(DownUI);
                        }
                        if (DownSceneUI != null)
                        {
                            DownSceneUI.FindChild("DownLoadPanel").gameObject.SetActive(false);
                            DownSceneUI.FindChild("DownLoad").gameObject.SetActive(false);
                            DownSceneUI.FindChild("Waiting").gameObject.SetActive(false);
                            DownSceneUI.FindChild("Delete").gameObject.SetActive(true);
                            DownSceneUI.GetComponent<ColorAnim>().SetNormalColor(new Color(121.0f / 255.0f, 70.0f / 255.0f, 49.0f / 255.0f, 1));
                        }
                        // After the last entry finishes, the chain ends and the window shows
                        // neither button.
                        if (DownQueue.Count == 0)
                        {
                            IsStartDown = false;
                            if (DownCanvasUI != null)
                            {
                                DownCanvasUI.transform.FindChild("UI/Window/Bottom/StartBtn").gameObject.SetActive(false);
                                DownCanvasUI.transform.FindChild("UI/Window/Bottom/StopBtn").gameObject.SetActive(false);
                            }
                        }
                    }
                    else if (IsStartDown)
                    {
                        // The entry is requeued at the end with state -1 and removed from the
                        // head, so the next entry is tried next.
                        DownQueue.Add(new DownScene(Item.Id, Item.SceneNumber, -1));
                        DownQueue.RemoveAt(0);
                        if (DownUI != null)
                        {
                            // The row moves to the end to mirror the entry's move, which keeps
                            // rows in queue order.
                            DownUI.GetComponent<RectTransform>().SetAsLastSibling();
                            DownUI.transform.FindChild("State").gameObject.SetActive(true);
                            DownUI.transform.FindChild("State").GetComponent<Text>().text = "下载失败！";
                            DownUI.transform.FindChild("Slider").gameObject.SetActive(false);
                            DownUI.transform.FindChild("Edit/DeleteBtn").gameObject.SetActive(true);
                        }
                        if (DownSceneUI != null)
                        {
                            DownSceneUI.FindChild("DownLoadPanel").gameObject.SetActive(false);
                            DownSceneUI.FindChild("DownLoad").gameObject.SetActive(false);
                            DownSceneUI.FindChild("Waiting").gameObject.SetActive(true);
                            DownSceneUI.FindChild("Delete").gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    // A scene with no database row is removed like a finished download, so it
                    // cannot block the queue.
                    DownQueue.RemoveAt(0);
                    DeleteElement(Item.Id);
                    if (DownUI != null)
                    {
                        DownUI.transform.parent = null;
                        Destroy(DownUI);
                    }
                    if (DownSceneUI != null)
                    {
                        DownSceneUI.FindChild("DownLoadPanel").gameObject.SetActive(false);
                        DownSceneUI.FindChild("DownLoad").gameObject.SetActive(false);
                        DownSceneUI.FindChild("Waiting").gameObject.SetActive(false);
                        DownSceneUI.FindChild("Delete").gameObject.SetActive(true);
                        DownSceneUI.GetComponent<ColorAnim>().SetNormalColor(new Color(121.0f / 255.0f, 70.0f / 255.0f, 49.0f / 255.0f, 1));
                    }
                    if (DownQueue.Count == 0)
                    {
                        IsStartDown = false;
                        if (DownCanvasUI != null)
                        {
                            DownCanvasUI.transform.FindChild("UI/Window/Bottom/StartBtn").gameObject.SetActive(false);
                            DownCanvasUI.transform.FindChild("UI/Window/Bottom/StopBtn").gameObject.SetActive(false);
                        }
                    }
                }
                // The next head is handled by a nested run of this coroutine, and the current run
                // waits for it. The chain ends once the queue empties, a failed entry reaches the
                // head, or IsStartDown is cleared.
                if (IsStartDown)
                {
                    yield return StartCoroutine("StartDown");
                }
            }
            else
            {
                // Stopping here leaves the failed entries queued. The Start button is shown, and
                // StartDownLoad resets those entries to waiting.
                IsStartDown = false;
                if (DownCanvasUI != null)
                {
                    DownCanvasUI.transform.FindChild("UI/Window/Bottom/StartBtn").gameObject.SetActive(true);
                    DownCanvasUI.transform.FindChild("UI/Window/Bottom/StopBtn").gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// 在下载列表上添加下载选项
    /// </summary>
    /// <param name="Id"></param>
    /// <param name="SceneNumber"></param>
    public void AddElement(string Id,string SceneNumber)  
    {
        // This assumes DownList.xml exists, which GetListXML ensures at Awake. The new child is
        // appended, so file order matches queue order.
        string localpath = GlobeClass.GetApp_FilePath() + "/DownList.xml";
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(localpath);
        XmlNode root = xmlDoc.SelectSingleNode("note");
        //使用CreateElement方法创建一个节点
        XmlElement xe = xmlDoc.CreateElement("xml");
        xe.SetAttribute("id", Id);
        xe.SetAttribute("scenenumber", SceneNumber);
        root.AppendChild(xe);
        xmlDoc.Save(localpath);
    }
    /// <summary>
    /// 从下载列表上删除下载展示单项
    /// </summary>
    /// <param name="Id"></param>
    public void DeleteElement(string Id)    
    {
        string localpath = GlobeClass.GetApp_FilePath() + "/DownList.xml";
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(localpath);
        XmlNode xmlNode = xmlDoc.SelectSingleNode("note");
        XmlNodeList xmlNodeList = xmlNode.ChildNodes;
        // Only the first child with this id is removed, and the loop stops at once because the
        // node list changes on removal. An unknown id leaves the contents unchanged, though the
        // file is still saved.
        foreach (XmlNode xmls in xmlNodeList)
        {
            if(xmls.Attributes["id"].Value==Id)
            {
                xmlNode.RemoveChild(xmls);
                break;
            }
        }
        xmlDoc.Save(localpath);
    }
    /// <summary>
    /// 接受下载任务
    /// </summary>
    /// <param name="Id"></param>
    /// <param name="SceneNumber"></param>
    public void AddDown(string Id,string SceneNumber)   
    {
        // Ids already queued, in any state, are ignored, so one scene is never queued twice.
        if (ExiteId(Id) == -2)
        {
            AddElement(Id, SceneNumber);
            DownQueue.Add(new DownScene(Id, SceneNumber, 0));
            // An open list window gets the new item's row too, so its rows stay in queue order.
            if (List != null)
            {
                GameObject Down = (GameObject)Instantiate(Resources.Load("DownBase"));
                Down.name = Id;
                Down.transform.FindChild("SceneNumber").GetComponent<Text>().text = SceneNumber;
                Down.transform.FindChild("State").gameObject.SetActive(true);
                Down.transform.FindChild("State").GetComponent<Text>().text = "等待中...";
                Down.transform.FindChild("Slider").gameObject.SetActive(false);
                Down.transform.FindChild("Edit/DeleteBtn").gameObject.SetActive(true);
                Down.transform.FindChild("Edit/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(DeleteDownBase);
                Down.transform.SetParent(List, false);
            }
            // While a chain runs, the new entry waits until it reaches the head. Otherwise a chain
            // starts here only on a local network.
            if (!IsStartDown)
            {
                if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    StartCoroutine("StartDown");
                }
            }
        }
    }
}
