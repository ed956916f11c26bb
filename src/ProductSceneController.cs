/*
 * Builds the scene filter toggles and turns the current filter values into a list of scenes for
 * the ProductScenePage. Start runs LoadSceneType, which creates one toggle for each scene-type XML
 * node whose parentid is "0" and wires it to FunctionSpaceChange. Each filter handler stores its
 * toggle's name in one of the private filter fields and calls LoadSceneList. LoadSceneList queries
 * DataHelper with all the fields at once, so any change reloads the page with the combined
 * filters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;
using System.Data;
using UnityEngine.UI;
public class ProductSceneController : MonoBehaviour {
    public GameObject ScenePanel;
    public ProductScenePage SPage;
    private bool Is720;
    public RectTransform FunctionList;
    public RectTransform SpaceStyleList;
    public RectTransform ProductCateList;
    public GameObject MoreIcon;
    /// <summary>
    /// These are filter values passed to DataHelper. Each category filter starts as "all" and is
    /// replaced by a toggle's name when that toggle is switched on.
    /// </summary>
    private string FunctionSpace = "all";
    private string SpaceStyle = "all";
    private string ProductCate = "all";
    private string Sort = "New";
    /// <summary>
    /// Chooses which rows LoadSceneList keeps, "AllScene" or "DownLoad"; any other value yields an
    /// empty list.
    /// </summary>
    private string LoadClass = "AllScene";
    void Start() {
        StartCoroutine(LoadSceneType());
    }
    IEnumerator LoadSceneType()
    {
        // The scene-type nodes are loaded on first use and then reused from GlobeClass.
        if (GlobeClass.SceneTypeNodes == null)
        {
            GlobeClass.GetSceneType();
        }
        foreach (XmlNode node in GlobeClass.SceneTypeNodes)
        {
            GameObject go = Instantiate(Resources.Load("Peizhuan/TypeBase")) as GameObject;
            // The toggle's name is the node id, and FunctionSpaceChange later passes that name on
            // as the filter value.
            go.name = node.Attributes["id"].Value;
            go.transform.FindChild("Label").GetComponent<Text>().text = node.Attributes["name"].Value;
            go.GetComponent<Toggle>().isOn = false;
            switch (node.Attributes["parentid"].Value)
            {
                case "0":
                    go.GetComponent<Toggle>().group = FunctionList.GetComponent<ToggleGroup>();
                    go.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(FunctionSpaceChange);
                    // The first function toggle added becomes the starting FunctionSpace, even
                    // though every toggle is created switched off.
                    if (FunctionList.childCount == 0)
                    {
                        FunctionSpace = go.name;
                    }
                    go.transform.SetParent(FunctionList, false);
                    break;
            }
        }
        yield return null;
        // More than three function toggles show the MoreIcon.
        if (FunctionList.childCount > 3)
        {
            MoreIcon.SetActive(true);
        }
        else {
            MoreIcon.SetActive(false);
        }
    }
    public void Change720(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.GetComponent<ColorAnim>().NormalColor = Color.white;
        }
        else {
            // The off-state color is given as 0–255 channels divided down to the 0–1 range that
            // Color uses.
            Tog.GetComponent<ColorAnim>().NormalColor = new Color(160 / 255f, 130 / 255f, 70 / 255f);
        }
        Is720 = Tog.isOn;
        LoadSceneList();
    }
    public void SortChange(Toggle Tog)
    {
        // A toggle that is switched on becomes non-interactable so it cannot be clicked off, which
        // keeps one selection per group. When another toggle takes over, this one becomes
        // clickable again. The handlers below follow the same pattern.
        if (Tog.isOn)
        {
            Tog.interactable = false;
            Sort = Tog.name;
            LoadSceneList();
        }
        else {
            Tog.interactable = true;
        }
    }
    public void FunctionSpaceChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            FunctionSpace = Tog.name;
            LoadSceneList();
        }
        else {
            Tog.interactable = true;
        }
    }

    public void SpaceStyleChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            SpaceStyle = Tog.name;
            LoadSceneList();
        }
        else {
            Tog.interactable = true;
        }
    }
    public void ProductCateChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            ProductCate = Tog.name;
            LoadSceneList();
        }
        else {
            Tog.interactable = true;
        }
    }
    public void LoadClassChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            LoadClass = Tog.name;
            LoadSceneList();
        }
        else {
            Tog.interactable = true;
        }
    }
    public void LoadSceneList()
    {
        ArrayList Scenes = new ArrayList();
        DataTable table= DataHelper.SelectSceneByTypeAndStyle(FunctionSpace, SpaceStyle, ProductCate, Is720, Sort,PeiZhuanController.SceneType);
        // With 5 matching rows, of which 2 have their scene_path file under the app file path,
        // "AllScene" passes all 5 to the page and "DownLoad" passes 2.
        switch(LoadClass)
        {
            case "AllScene":
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    string id = table.Rows[i]["id"].ToString();
                    string Scene_Number = table.Rows[i]["scene_number"].ToString();
                    string Scene_Image = table.Rows[i]["scene_image"].ToString();
                    string Scene_Path = table.Rows[i]["scene_path"].ToString();
                    string Scene_Istour = table.Rows[i]["scene_istour"].ToString();
                    string Scene_Area = table.Rows[i]["scene_area"].ToString();
                    string Scene_Text = table.Rows[i]["scene_text"].ToString();
                    Scenes.Add(new SceneInformation(id, Scene_Number, Scene_Image, Scene_Path, Scene_Istour, Scene_Area, Scene_Text));
                }
                break;
            case "DownLoad":
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (File.Exists(GlobeClass.GetApp_FilePath() +"/"+ table.Rows[i]["scene_path"].ToString()))
                    {
                        string id = table.Rows[i]["id"].ToString();
                        string Scene_Number = table.Rows[i]["scene_number"].ToString();
                        string Scene_Image = table.Rows[i]["scene_image"].ToString();
                        string Scene_Path = table.Rows[i]["scene_path"].ToString();
                        string Scene_Istour = table.Rows[i]["scene_istour"].ToString();
                        string Scene_Area = table.Rows[i]["scene_area"].ToString();
                        string Scene_Text = table.Rows[i]["scene_text"].ToString();
                        Scenes.Add(new SceneInformation(id, Scene_Number, Scene_Image, Scene_Path, Scene_Istour, Scene_Area, Scene_Text));
                    }
                }
                break;
        }
        // Type is set before SetItems so that, when deleting, the page knows whether to keep a
        // slot or remove it.
        SPage.Type = LoadClass;
        SPage.SetItems(Scenes);
    }

    public void ShowDownList() 
    {
        DownSceneController.Init.ShowDownSceneList();
    }
}
