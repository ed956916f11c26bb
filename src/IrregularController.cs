/*
 * Instantiates an irregular paving pattern from the bundles under the irregular camera and puts
 * the selected product and grout colour on its bricks. It renders the camera into
 * IrregularTexture. CreatMode clears any earlier pattern first. SetTexture recomputes the unit
 * size and re-renders only when a texture was already rendered, so GetIrregularTexture must run
 * once to start rendering.
 */
using UnityEngine;

/// <summary>
/// 不规则铺贴：铺贴包（UIController.TextureAssetBundles）中的图案，贴上选中的产品，由不规则相机拍成铺贴纹理
/// </summary>
public class IrregularController : MonoBehaviour {
    public static IrregularController UserIrregular;
    [System.NonSerialized]
    public Color ZhuanFengColor = Color.white;
    [System.NonSerialized]
    public Texture2D IrregularTexture;
    /// <summary>
    /// 图案名，铺贴记录的前缀
    /// </summary>
    [System.NonSerialized]
    public string IrregularCN = string.Empty;
    [System.NonSerialized]
    public float SizeScaleValue = 1;
    /// <summary>
    /// 图案一个单元的宽高（毫米）
    /// </summary>
    [System.NonSerialized]
    public int Width;
    [System.NonSerialized]
    public int Height;
    [System.NonSerialized]
    public GameObject IrMode;

    void Awake() {
        UserIrregular = this;
    }

    /// <summary>
    /// 生成图案（图案的缩放为一个单元所占的砖数）
    /// </summary>
    public void CreatMode(string ModeName) {
        ClearIrregular();
        IrMode = GlobeClass.InstantiateFromBundles(ModeName, PublicModeClass.UserMode.IrregularCamera);
        // When the bundle gives no pattern, IrregularCN keeps its previous value.
        if (IrMode == null)
            return;
        IrregularCN = ModeName;
        SetTexture();
    }

    /// <summary>
    /// 把选中的产品贴到图案上；已拍下的铺贴纹理随之重拍
    /// </summary>
    public void SetTexture() {
        if (IrMode == null || TextureController.UserTexture.SelectTexture == null)
            return;
        foreach (MeshRenderer Zhuan in IrMode.GetComponentsInChildren<MeshRenderer>(true)) {
            Zhuan.material.mainTexture = TextureController.UserTexture.SelectTexture;
            Zhuan.material.SetColor("_ZFColor", ZhuanFengColor);
        }
        // Example: a 600x300 product on a pattern scaled 2x3 gives a 1200x900 unit, floored to
        // whole millimetres.
        Width = Mathf.FloorToInt(TextureController.UserTexture.width * IrMode.transform.localScale.x);
        Height = Mathf.FloorToInt(TextureController.UserTexture.height * IrMode.transform.localScale.y);
        if (IrregularTexture != null)
            GetIrregularTexture();
    }

    public void ClearIrregular() {
        if (IrMode != null)
            Destroy(IrMode);
        IrMode = null;
        IrregularTexture = null;
    }

    /// <summary>
    /// 拍下铺贴纹理，名为 不规则铺贴@图案@产品
    /// </summary>
    public void GetIrregularTexture() {
        if (IrMode == null)
            return;
        Camera IrregularCamera = PublicModeClass.UserMode.IrregularCamera.GetComponent<Camera>();
        if (IrregularCamera.targetTexture == null)
            IrregularCamera.targetTexture = new RenderTexture(512, 512, 24);
        IrregularTexture = GlobeClass.RenderCamera(IrregularCamera);
        IrregularTexture.name = GlobeClass.PavingTextureName("不规则铺贴", IrMode);
    }
}
