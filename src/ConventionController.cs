/*
 * Keeps one paving layout under ModeList active and puts the selected product and grout colour on
 * each of its bricks. It renders the conventional camera into the paving texture when asked. Awake
 * selects the first child of ModeList, so ModeList needs at least one child. WidthScale and
 * HeightScale copy the layout's scale, which counts the bricks in one unit.
 */
using UnityEngine;

/// <summary>
/// 常规铺贴：选中的产品按铺贴方式（ModeList下的一个排列，其缩放为一个单元所占的砖数）排好，由常规相机拍成铺贴纹理
/// </summary>
public class ConventionController : MonoBehaviour {
    public static ConventionController UserConvention;
    public Transform ModeList;
    [System.NonSerialized]
    public GameObject CvMode;
    [System.NonSerialized]
    public float WidthScale = 1;
    [System.NonSerialized]
    public float HeightScale = 1;
    /// <summary>
    /// 铺贴时打开砖缝
    /// </summary>
    public bool ModeNoZhuanFeng = true;
    [System.NonSerialized]
    public Color ZhuanFengColor = Color.white;
    [System.NonSerialized]
    public Texture2D ConventionTexture;

    void Awake() {
        UserConvention = this;
        SetConvention(ModeList.GetChild(0).name);
    }

    /// <summary>
    /// 选择铺贴方式
    /// </summary>
    public void SetConvention(string ModeName) {
        Transform Mode = ModeList.Find(ModeName);
        if (Mode == null)
            return;
        if (CvMode != null)
            CvMode.SetActive(false);
        CvMode = Mode.gameObject;
        CvMode.SetActive(true);
        WidthScale = Mode.localScale.x;
        HeightScale = Mode.localScale.y;
        // Changing the layout re-textures its bricks and drops the previous render.
        setModeTexture();
    }

    /// <summary>
    /// 把选中的产品贴到铺贴方式的每块砖上；下次铺贴时重新拍纹理
    /// </summary>
    public void setModeTexture() {
        // A null ConventionTexture marks the last render as stale until CreatConventionTexture
        // runs again.
        ConventionTexture = null;
        // Before TextureController exists or has a selection, the bricks keep their current
        // texture.
        if (TextureController.UserTexture == null || TextureController.UserTexture.SelectTexture == null)
            return;
        foreach (MeshRenderer Zhuan in CvMode.GetComponentsInChildren<MeshRenderer>(true)) {
            Zhuan.material.mainTexture = TextureController.UserTexture.SelectTexture;
            Zhuan.material.SetColor("_ZFColor", ZhuanFengColor);
        }
    }

    /// <summary>
    /// 常规相机拍下的铺贴纹理，名为 常规铺贴@铺贴方式@产品（选中的是组合时用组合的名字）
    /// </summary>
    public Texture2D CreatConventionTexture() {
        if (TextureController.UserTexture.SelectTexture == null)
            return null;
        ConventionTexture = GlobeClass.RenderCamera(PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>());
        string Name = TextureController.UserTexture.SelectTextureName;
        // A selected combination keeps its own name, so the record names the combination pattern
        // rather than this layout.
        ConventionTexture.name = Name.Split('@')[0] == "组合铺贴" ? Name : GlobeClass.PavingTextureName("常规铺贴", CvMode);
        return ConventionTexture;
    }
}
