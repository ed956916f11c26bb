/*
 * Drives the scene-selection page: it builds the function-space filter toggles from the cached
 * scene-type XML, keeps the current filter, sort, search and load-mode choices in fields, and
 * rebuilds the scene list whenever one of them changes. Each rebuild queries DataHelper, turns the
 * rows into SceneInformation values in AllItems (and, in the all-scenes mode, collected ones in
 * CollectionItems), then hands one of the two lists to the ScenePage component. The toggle
 * handlers and the search box are UI callbacks. Other scripts reach the page through the static
 * Init, which Awake sets, and through the static SceneType and SceneTemp.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 场景配转页面主控制器
/// </summary>
public class PeiZhuanController : MonoBehaviour {

    /// <summary>
    /// Renders the scene list and also owns CollectionTable, the set of ids checked to decide which
    /// scenes count as collected.
    /// </summary>
    public ScenePage SPage; //动态列表组件
    /// <summary>
    /// Set only by Change720 and passed to the filter query in LoadSceneList; the text search in
    /// SelectSceneList does not pass it.
    /// </summary>
    private bool Is720; //是否720

    #region 分类表
    #region 功能空间列表
    /// <summary>
    /// Parent of the function-space toggles created in LoadSceneType; its height after layout
    /// decides whether MoreIcon is shown.
    /// </summary>
    public RectTransform FunctionList;//全部
    /// <summary>
    /// Starts as "all" and is replaced by the name of the selected toggle, which LoadSceneType sets
    /// to the scene-type id.
    /// </summary>
    private string  FunctionSpace="all";
    #endregion
    #region 空间风格列表
    public RectTransform SpaceStyleList;
    private string SpaceStyle="all";
    #endregion
    #region 搭配产品类型列表
    public RectTransform ProductCateList;
    private string ProductCate="all";
    #endregion
    #endregion

    #region 搜索框场景
    public InputField SelectTextBox;//搜索场景输入框

    #region 加载AB包
    /// <summary>
    /// AB包对象
    /// </summary>
    public static AssetBundle SceneTemp;

    #endregion

    #endregion

    #region 排序方式
    /// <summary>
    /// Holds the name of the selected sort toggle and is passed to both queries; "New" is the value
    /// until a sort toggle is chosen.
    /// </summary>
    private string Sort= "New";
    #endregion

    #region 加载类型
    /// <summary>
    /// The switches below handle only "AllScene" and "DownLoad"; any other toggle name leaves both
    /// lists empty. The value is also copied to SPage.Type on every load.
    /// </summary>
    private string LoadClass = "AllScene";
    #region 场景类型

    /// <summary>
    /// 场景类型：0家装，1样板间
    /// </summary>
    public static string SceneType="0";

    #endregion
    #endregion

    #region MoreIcon
    public GameObject MoreIcon;
    #endregion

    /// <summary>
    /// 加载全部场景列表临时表
    /// </summary>
    private ArrayList AllItems;

    /// <summary>
    /// 加载收藏临时表
    /// </summary>
    private ArrayList CollectionItems;

    /// <summary>
    /// 是否显示收藏列表
    /// </summary>
    public bool ShowCollection = false;

    #region 单例模式
    /// <summary>
    /// The first instance to wake claims Init; any later instance leaves it pointing at the first.
    /// </summary>
    public static PeiZhuanController Init;
    private void Awake()
    {
        if(Init==null)
        {
            Init = this;
        }
    }
    #endregion

    /// <summary>
    /// The floating ball and application controller are created before the category coroutine
    /// starts, and unused assets are released last.
    /// </summary>
    void Start () {
        //创建悬浮按钮
        FloatingController.CreatFloatingBall();

        ApplicationController.CreatApplicationController();

        //加载场景分类
        StartCoroutine(LoadSceneType());

        //清理数据
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 加载场景分类
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadSceneType()
    {
        // Scene-type nodes are fetched once and cached in GlobeClass, so later visits to the page
        // reuse them.
        if (GlobeClass.SceneTypeNodes == null)
        {
            GlobeClass.GetSceneType();
        }

        foreach (System.Xml.XmlNode node in GlobeClass.SceneTypeNodes)
        {
            // One TypeBase prefab is created per node; its GameObject name becomes the id that
            // FunctionSpaceChange later stores as the filter.
            GameObject go = Instantiate(Resources.Load("Peizhuan/TypeBase")) as GameObject;

            go.name = node.Attributes["id"].Value;

            go.transform.FindChild("Label").GetComponent<Text>().text = node.Attributes["name"].Value;

            // Only nodes whose parentid is "0" are attached to the function-space list, joined to
            // its ToggleGroup and wired to FunctionSpaceChange.
            if (node.Attributes["parentid"].Value == "0")//功能空间列表
            {
                go.GetComponent<Toggle>().group = FunctionList.GetComponent<ToggleGroup>();
                go.GetComponent<ToggleValueChange>().ValueChange += FunctionSpaceChange;//绑定Toggle值改变方法

                // The check runs before SetParent, so only the very first top-level node is
                // switched on.
                if (FunctionList.childCount == 0)
                {
                    go.GetComponent<Toggle>().isOn = true;//选中全部
                }

                go.transform.SetParent(FunctionList, false);//添加入列表
            }
        }

        // Waits one frame so the list layout can resize before its height is read.
        yield return null;

        // The height is compared with 456; only a taller list shows the More icon.
        if(FunctionList.sizeDelta.y>456)
        {
            MoreIcon.SetActive(true);
        }
        else
        {
            MoreIcon.SetActive(false);
        }
    }


    /// <summary>
    /// Last text handled by SelectScene, so repeated calls with unchanged text do nothing.
    /// </summary>
    private string SelectText = string.Empty;

    /// <summary>
    /// 搜索框中场景
    /// </summary>
    public void SelectScene(InputField InputText)
    {
        // For example, typing "a" runs a text search; clearing the box back to "" reloads the
        // filtered list instead.
        if (InputText.text != SelectText)
        {
            SelectText = InputText.text;

            if (InputText.text == string.Empty)
            {
                LoadSceneList();
            }
            else
            {
                SelectSceneList(InputText.text);
            }
        }
    }

    /// <summary>
    /// 搜索场景处理
    /// </summary>
    /// <param name="text"></param>
    void SelectSceneList(string text)
    {
        //重置场景表
        AllItems = new ArrayList();

        //通过搜索字符串查询数据库获得所有场景临时表
        DataTable dt = DataHelper.SelectSceneByText(text, Sort, SceneType);

        #region 处理收藏场景表
        // Rebuilt empty on each search; it is filled only in the "AllScene" case below.
        CollectionItems = new ArrayList();
        #endregion

        #region 加载对应类型场景表
        // Same row-to-item conversion as LoadSceneList, but the rows come from the text query
        // rather than the category filters.
        switch (LoadClass)
        {
            case "AllScene":

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string id = dt.Rows[i]["id"].ToString(); //场景ID
                    string number = dt.Rows[i]["scene_number"].ToString();//场景编号
                    string image = dt.Rows[i]["scene_image"].ToString(); //场景图片
                    string path = dt.Rows[i]["scene_path"].ToString(); //场景保存在本地的路径

                    string istour = dt.Rows[i]["scene_istour"].ToString();//720
                    string area = dt.Rows[i]["scene_area"].ToString();//面积
                    string scene_text = dt.Rows[i]["scene_text"].ToString();//文本

                    #region 加入全部场景临时表
                    AllItems.Add(new SceneInformation(id, number, image, path, istour,area, scene_text));

                    #region 加入收藏临时
                    // A scene is collected when its id is in SPage's CollectionTable; it is then
                    // added to both lists.
                    if (SPage.CollectionTable.Contains(id))
                    {
                        CollectionItems.Add(new SceneInformation(id, number, image, path, istour, area, scene_text));
                    }
                    #endregion
                    #endregion
                }

                break;
            // In this mode only scenes whose file exists under the app file path are kept, and
            // CollectionItems stays empty.
            case "DownLoad":

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    //只加入下载的场景
                    if (File.Exists(GlobeClass.GetApp_FilePath() + "/" + dt.Rows[i]["scene_path"].ToString()))
                    {
                        string id = dt.Rows[i]["id"].ToString(); //场景ID
                        string number = dt.Rows[i]["scene_number"].ToString(); //场景编号
                        string image = dt.Rows[i]["scene_image"].ToString(); //场景图片
                        string path = dt.Rows[i]["scene_path"].ToString(); //场景保存在本地的路径
                        string istour = dt.Rows[i]["scene_istour"].ToString();//720
                        string area = dt.Rows[i]["scene_area"].ToString();//面积
                        string scene_text = dt.Rows[i]["scene_text"].ToString();//文本

                        #region 加入全部场景临时表
                        AllItems.Add(new SceneInformation(id, number, image, path
                            , istour,area, scene_text));
                        #endregion
                    }
                }

                break;
        }
        #endregion

        #region 设置动态列表 
        SPage.Type = LoadClass;

        // The collection toggle state picks which of the two freshly built lists is displayed.
        if (ShowCollection==true)
        {
            SPage.SetItems(CollectionItems);
        }
        else
        {
            SPage.SetItems(AllItems);
        }
        #endregion
    }

    /// <summary>
    /// 切换是否720
    /// </summary>
    /// <param name="Tog"></param>
    public void Change720(Toggle Tog)
    {
        #region 按钮颜色变化
        // The toggle's normal colour follows its state: white when on, black when off.
        if (Tog.isOn)
        {
            Tog.GetComponent<ColorAnim>().NormalColor = Color.white;
        }
        else
        {
            Tog.GetComponent<ColorAnim>().NormalColor = Color.black;
        }
        #endregion

        Is720 = Tog.isOn;

        LoadSceneList();
    }

    #region 设置排序方式
    /// <summary>
    /// Same pattern as FunctionSpaceChange: the toggle's name becomes the sort key and a fresh list
    /// is loaded.
    /// </summary>
    public void SortChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;

            Sort = Tog.name;

            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    #endregion

    /// <summary>
    /// 帮助文档
    /// </summary>
    public void Help_Click()
    {
        HelpController.HelpShow("PeizhuanHelp");//显示帮助文档
    }

    #region 功能空间Toggle改变
    /// <summary>
    /// 功能空间Toggle改变
    /// </summary>
    /// <param name="Tog"></param>
    public void FunctionSpaceChange(Toggle Tog)
    {

        // Within a ToggleGroup, turning one toggle on turns the previous one off, so each change
        // calls this twice. The new toggle is disabled so it cannot be clicked off and stores its
        // name as the filter; the old one is re-enabled, and only the turn-on call reloads.
        if (Tog.isOn)
        {
            Tog.interactable = false;

            FunctionSpace = Tog.name;

            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    #endregion

    #region 空间风格Toggle改变
    /// <summary>
    /// 空间风格Toggle改变
    /// </summary>
    /// <param name="Tog"></param>
    public void SpaceStyleChange(Toggle Tog)
    {

        if (Tog.isOn)
        {
            Tog.interactable = false;

            // Stores the chosen style name, which LoadSceneList passes to the query together with
            // the other filters.
            SpaceStyle = Tog.name;

            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    #endregion

    #region 搭配产品分类Toggle改变
    /// <summary>
    /// 搭配产品分类Toggle改变
    /// </summary>
    /// <param name="Tog"></param>
    public void ProductCateChange(Toggle Tog)
    {

        if (Tog.isOn)
        {
            Tog.interactable = false;

            ProductCate = Tog.name;

            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    #endregion

    /// <summary>
    /// 加载类型改变
    /// </summary>
    /// <param name="Tog"></param>
    public void LoadClassChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;

            // The toggle's name must be "AllScene" or "DownLoad" to match the switch in the
            // loaders.
            LoadClass = Tog.name;

            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// 加载场景列表
    /// </summary>
    void LoadSceneList()
    {
        // Clears the search box so the list shown matches the filters rather than earlier search
        // text.
        if (SelectTextBox != null)
        {
            SelectTextBox.text = string.Empty;
        }

        //重置所有场景临时表
        AllItems = new ArrayList();

        #region 处理收藏场景表
        CollectionItems = new ArrayList();
        #endregion

        //临时数据表
        DataTable dt = DataHelper.SelectSceneByTypeAndStyle(FunctionSpace, SpaceStyle, ProductCate, Is720, Sort, SceneType);

        // Each row's columns are read as strings into a SceneInformation; the field order in the
        // constructor call is id, number, image, path, istour, area, text.
        switch (LoadClass)
        {
            case "AllScene":

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string id = dt.Rows[i]["id"].ToString(); //场景ID
                    string number = dt.Rows[i]["scene_number"].ToString(); //场景编号
                    string image = dt.Rows[i]["scene_image"].ToString(); //场景图片
                    string path = dt.Rows[i]["scene_path"].ToString(); //场景保存在本地的路径
                    string istour = dt.Rows[i]["scene_istour"].ToString();//720
                    string area = dt.Rows[i]["scene_area"].ToString();//面积
                    string scene_text = dt.Rows[i]["scene_text"].ToString();//文本

                    #region 加入全部场景临时表
                    AllItems.Add(new SceneInformation(id, number, image, path, istour,area, scene_text));
                    #region 加入收藏临时
                    if (SPage.CollectionTable.Contains(id))
                    {
                        CollectionItems.Add(new SceneInformation(id, number, image, path, istour,area, scene_text));
                    }
                    #endregion
                    #endregion
                }

                break;
            case "DownLoad":

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    //只加入下载的场景
                    if (File.Exists(GlobeClass.GetApp_FilePath() + "/" + dt.Rows[i]["scene_path"].ToString()))
                    {
                        string id = dt.Rows[i]["id"].ToString(); //场景ID
                        string number = dt.Rows[i]["scene_number"].ToString(); //场景编号
                        string image = dt.Rows[i]["scene_image"].ToString(); //场景图片
                        string path = dt.Rows[i]["scene_path"].ToString(); //场景保存在本地的路径
                        string istour = dt.Rows[i]["scene_istour"].ToString();//720
                        string area = dt.Rows[i]["scene_area"].ToString();//面积
                        string scene_text = dt.Rows[i]["scene_text"].ToString();//文本


                        #region 加入全部场景临时表
                        AllItems.Add(new SceneInformation(id, number, image, path
                            , istour,area, scene_text));
                        #endregion
                    }
                }

                break;
        }

        //添加场景
        SPage.Type = LoadClass;

        //添加场景
        if (ShowCollection == true)
        {
            SPage.SetItems(CollectionItems);
        }
        else
        {
            SPage.SetItems(AllItems);
        }
    }

    /// <summary>
    /// 加载收藏场景列表
    /// </summary>
    public void Collection_ValueChange(Toggle Tog)
    {
        // Rather than querying again, the collected subset is recomputed from the current AllItems
        // against the current CollectionTable, so it also works after a "DownLoad" load.
        ShowCollection = Tog.isOn;

        if(ShowCollection==true)
        {
            CollectionItems = new ArrayList();

            for (int i = 0; i < AllItems.Count; i++)
            {
                SceneInformation t = (SceneInformation)AllItems[i];

                if (SPage.CollectionTable.Contains(t.Scene_ID))
                {
                    CollectionItems.Add(t);
                }
            }

            SPage.SetItems(CollectionItems);
        }
        else
        {
            SPage.SetItems(AllItems);
        }
    }

    /// <summary>
    /// 打开场景下载列表
    /// </summary>
    public void ShowDownList()
    {
        // Hands off to the download controller's singleton; this page keeps no download state.
        DownSceneController.Init.ShowDownSceneList();
    }
}

/// <summary>
/// 场景结构体
/// </summary>
public struct SceneInformation
{
    /// <summary>
    /// All fields are strings taken with ToString from the database row, including the area and the
    /// 720 flag.
    /// </summary>
    public string Scene_Number;//场景编号
    public string Scene_Image;//场景图片
    public string Scene_Path;//场景路径
    public string Scene_ID; //场景ID

    public string Istour;//用于判断是否720
    public string Area;//场景面积
    public string Text;//文本

    /// <summary>
    /// The parameter order (id first) differs from the field declaration order, so callers must
    /// pass id, number, image, path, istour, area, text.
    /// </summary>
    public SceneInformation(string id, string number, string image, string path
            , string istour, string area, string text)
    {
        Scene_ID = id;
        Scene_Number = number;
        Scene_Image = image;
        Scene_Path = path;
        Istour = istour;
        Area = area;
        Text = text;
    }
}
