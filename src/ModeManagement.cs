/*
 * Lists pattern thumbnails for one mode type at a time. Three toggle handlers change the state,
 * and each then rebuilds the list through GetModeList. The state is the type, whether all images
 * or only the saved selection are shown, and huapian versus zjbdx for combinations. GetModeList
 * picks an image folder from GlobeClass, shows the square or rectangle page, and hands ModeItem
 * entries to that page's SquarePage along with its IsAll flag. The all view lists .jpg files not
 * yet recorded in UserDataHelper; the selection view lists recorded names for the type and drops
 * records whose image file is gone.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Data;
using UnityEngine.UI;

/// <summary>
/// One thumbnail entry: the image name without extension, the full image path, and a mode type
/// string such as "Convention" or "Combination-zjbdx".
/// </summary>
public struct ModeItem
{
    public string Mode_Name;
    public string Mode_Ipath;
    public string Mode_Type;
    public ModeItem(string mode_name,string mode_ipath,string mode_type)
    {
        this.Mode_Name = mode_name;
        this.Mode_Ipath = mode_ipath;
        this.Mode_Type = mode_type;
    }
}
//模式参考市
public class ModeManagement : MonoBehaviour
{
    //半透明蒙版
    public GameObject BottomObject;
    //方形缩略图
    public GameObject SquareObject;
    //矩形缩略图
    public GameObject RectangleObject;
    //组合花片菜单
    public GameObject CombinationMenuObject;
    //初始化模式展示
    private string type = "Combination";
    //是否全部
    private bool IsAll = true;
    //是否为组合边饰线
    private bool IsZjbdx = false;
	// Use this for initialization
	void Start () {
        // Builds the list once at start with the defaults: Combination, all images, huapian.
        GetModeList();
	}
    /// <summary>
    /// 改变模式类型
    /// </summary>
    /// <param name="Tog"></param>
    public void ChangeModeType(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            // The toggle's name becomes the type. It must be Combination, Convention, Irregular or
            // Pinhua, or GetModeList is left with an empty image path.
            this.type = Tog.name;
            GetModeList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// 选择设置
    /// </summary>
    /// <param name="Tog"></param>
    public void ChangeSet(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            // Toggle names other than All and IsSelect rebuild the list with the setting
            // unchanged.
            switch (Tog.name)
            {
                case "All":
                    IsAll = true;
                    break;
                case "IsSelect":
                    IsAll = false;
                    break;
            }
            GetModeList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// 改变组合花片的类型
    /// </summary>
    /// <param name="Tog"></param>
    public void CombinationType(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "huapian":
                    IsZjbdx = false;
                    break;
                case "zjbdx":
                    IsZjbdx = true;
                    break;
            }
            GetModeList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// 根据不同的模式类型取得载入的模式参考示列表
    /// </summary>
    public void GetModeList()
    {
        //图片路径
        string ModeImageDirctoryPath = string.Empty;
        //模式类型
        string modeType = string.Empty;
        switch (type)
        {
            case "Combination":
                CombinationMenuObject.SetActive(true);
                // Here the zjbdx variant uses RectangleObject and huapian uses SquareObject; every
                // other type hides CombinationMenuObject and uses SquareObject.
                if (IsZjbdx)
                {
                    SquareObject.SetActive(false);
                    RectangleObject.SetActive(true);
                    ModeImageDirctoryPath = GlobeClass.GetZjbdxImage_Path();
                    modeType = "Combination-zjbdx";
                }
                else
                {
                    SquareObject.SetActive(true);
                    RectangleObject.SetActive(false);
                    ModeImageDirctoryPath = GlobeClass.GetHuapianImage_Path();
                    modeType = "Combination-huapian";
                }
                break;
            case "Convention":
                ModeImageDirctoryPath = GlobeClass.GetConventionImage_Path();
                CombinationMenuObject.SetActive(false);
                SquareObject.SetActive(true);
                RectangleObject.SetActive(false);
                modeType = "Convention";
                break;
            case "Irregular":
                ModeImageDirctoryPath = GlobeClass.GetIrregularImage_Path();
                CombinationMenuObject.SetActive(false);
                SquareObject.SetActive(true);
                RectangleObject.SetActive(false);
                modeType = "Irregular";
                break;
            case "Pinhua":
                ModeImageDirctoryPath = GlobeClass.GetPinhuaImage_Path();
                CombinationMenuObject.SetActive(false);
                SquareObject.SetActive(true);
                RectangleObject.SetActive(false);
                modeType = "Pinhua";
                break;
        }
        //如果选择全部模式
        if (IsAll)
        {
            //得到所有图片
            FileInfo[] infos = new DirectoryInfo(ModeImageDirctoryPath).GetFiles("*.jpg");
            // Files already recorded by UserDataHelper are skipped, so the all view shows only
            // images not yet in the saved selection.
            ArrayList items = new ArrayList();
            foreach (FileInfo f in infos)
            {
                // The name is the file name without its extension.
                string Name = Path.GetFileNameWithoutExtension(f.Name);
                //如果已经存在不显示
                if (UserDataHelper.ExistsModeByName(Name))
                {

                }
                else
                {
                    items.Add(new ModeItem(Name, f.FullName, modeType));
                }
            }
            // Items go to whichever page was made visible above; both page objects carry a
            // SquarePage.
            if (type == "Combination" && IsZjbdx)
            {
                RectangleObject.GetComponent<SquarePage>().IsAll = true;
                RectangleObject.GetComponent<SquarePage>().SetItems(items);
            }
            else
            {
                SquareObject.GetComponent<SquarePage>().IsAll = true;
                SquareObject.GetComponent<SquarePage>().SetItems(items);
            }
        }
        else
        {
            DataTable dt = UserDataHelper.SelectModeByType(modeType);
            ArrayList items = new ArrayList();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                //文件名
                string Name = dt.Rows[i]["mode_name"].ToString();
                // A recorded name whose .jpg no longer exists is deleted from the records instead
                // of shown, so later loads no longer see it.
                if (System.IO.File.Exists(ModeImageDirctoryPath + "/" + Name + ".jpg"))
                {
                    items.Add(new ModeItem(Name, ModeImageDirctoryPath + "/" + Name + ".jpg", modeType));
                }
                else
                {
                    UserDataHelper.DeleteModeByName(Name);
                }
            }
            if (type == "Combination" && IsZjbdx)
            {
                RectangleObject.GetComponent<SquarePage>().IsAll = false;
                RectangleObject.GetComponent<SquarePage>().SetItems(items);
            }
            else
            {
                SquareObject.GetComponent<SquarePage>().IsAll = false;
                SquareObject.GetComponent<SquarePage>().SetItems(items);
            }
        }

    }


}
