/*
 * Polls the selected texture each frame and records every new product with its size. While the
 * combination window is shown, the product goes onto the toggled piece of the pattern. The
 * combination camera then renders the pattern, and that render becomes the selected texture.
 * PieceTexture holds the last texture this class saw or selected, so its own render is not taken
 * for a new product. ClearCombination destroys the pattern and puts the recorded product back if
 * the render is still selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 组合铺贴：花片（huapian）或转角波打线（zjbdx）的组合图案，在组合相机下编辑。窗口打开时新选的产品贴到类型面板所选的部件上，
/// 组合相机拍下的组合（组合铺贴@图案@产品）成为选中的纹理，像选中的产品一样铺进房间、贴到拼花部件上；取消时恢复原来的产品
/// </summary>
public class CombinationClass : MonoBehaviour {
    public static CombinationClass CmbObject;
    public CombinationType Type = CombinationType.huapian;
    public RectTransform ZjBaxPanelObject;
    public RectTransform ComBinationObject;
    [System.NonSerialized]
    public bool IsChangeTexture;
    [System.NonSerialized]
    public GameObject CmbMode;
    [System.NonSerialized]
    public Texture2D CombinationTexture;
    /// <summary>
    /// 最近选中的产品及各产品的规格（毫米）
    /// </summary>
    private Texture2D ProductTexture;
    private Dictionary<string, Vector2> ProductSizes = new Dictionary<string, Vector2>();
    private Texture2D PieceTexture;

    void Awake() {
        CmbObject = this;
    }

    /// <summary>
    /// 组合窗口打开时，新选的产品换到所选的部件上，重新拍下组合；窗口被别的铺贴窗口换下隐藏时不动选中的产品
    /// </summary>
    void Update() {
        // Returning when nothing has changed also ignores the combination render that Select has
        // just installed.
        if (TextureController.UserTexture.SelectTexture == PieceTexture)
            return;
        PieceTexture = ProductTexture = TextureController.UserTexture.SelectTexture;
        // SetPiece reads these sizes by the texture name of each textured brick on the pattern.
        ProductSizes[ProductTexture.name] = new Vector2(TextureController.UserTexture.width, TextureController.UserTexture.height);
        if (CmbMode != null && IsChangeTexture && ComBinationObject.parent.gameObject.activeInHierarchy)
            SetPiece(PieceName());
    }

    /// <summary>
    /// 类型面板上选中的部件
    /// </summary>
    string PieceName() {
        RectTransform Panel = Type == CombinationType.huapian ? ComBinationObject : ZjBaxPanelObject;
        foreach (Toggle Tog in Panel.gameObject.GetComponentsInChildren<Toggle>(true)) {
            if (Tog.isOn)
                return Tog.name;
        }
        return string.Empty;
    }

    /// <summary>
    /// 把产品贴到图案的这个部件上（图案没有这个部件时贴到整个图案），拍下组合并选中它
    /// </summary>
    void SetPiece(string Piece) {
        Transform Target = CmbMode.transform.Find(Piece);
        foreach (MeshRenderer Zhuan in (Target != null ? Target.gameObject : CmbMode).GetComponentsInChildren<MeshRenderer>(true))
            Zhuan.material.mainTexture = ProductTexture;
        // 一个单元：图案的缩放（单元所占的砖数）乘以图案上最大的产品规格
        Vector2 Size = Vector2.zero;
        // Example: with products of 600x600 and 300x600 on the pattern, Size is 600x600; a
        // localScale of 2x1 then makes one unit 1200x600.
        foreach (MeshRenderer Zhuan in CmbMode.GetComponentsInChildren<MeshRenderer>(true)) {
            if (Zhuan.material.mainTexture != null) {
                Size.x = Mathf.Max(Size.x, ProductSizes[Zhuan.material.mainTexture.name].x);
                Size.y = Mathf.Max(Size.y, ProductSizes[Zhuan.material.mainTexture.name].y);
            }
        }
        Camera CombinationCamera = PublicModeClass.UserMode.CombinationCamera.GetComponent<Camera>();
        // The render target is 512x512 with a 24-bit depth buffer; it is created once and stays on
        // the camera.
        if (CombinationCamera.targetTexture == null)
            CombinationCamera.targetTexture = new RenderTexture(512, 512, 24);
        CombinationTexture = GlobeClass.RenderCamera(CombinationCamera);
        CombinationTexture.name = GlobeClass.PavingTextureName("组合铺贴", CmbMode);
        Select(CombinationTexture, new Vector2(Size.x * CmbMode.transform.localScale.x, Size.y * CmbMode.transform.localScale.y));
    }

    /// <summary>
    /// PieceTexture is set first so the next Update sees no change; the sizes are floored to whole
    /// millimetres.
    /// </summary>
    void Select(Texture2D Tex, Vector2 Size) {
        PieceTexture = Tex;
        TextureController.UserTexture.SelectTextureName = Tex.name;
        TextureController.UserTexture.SetSelectTexture(Tex, Mathf.FloorToInt(Size.x), Mathf.FloorToInt(Size.y));
    }

    /// <summary>
    /// 生成组合图案，各部件先贴上选中的产品
    /// </summary>
    public void CreatCombinationMode(string ModeName) {
        ClearCombination();
        CmbMode = GlobeClass.InstantiateFromBundles(ModeName, PublicModeClass.UserMode.CombinationCamera);
        // IsChangeTexture stays false when the bundle gives no pattern, so Update never works on a
        // missing pattern.
        IsChangeTexture = CmbMode != null;
        if (CmbMode != null && ProductTexture != null)
            SetPiece(string.Empty);
    }

    /// <summary>
    /// 去掉组合图案；选中的还是组合时，恢复原来的产品
    /// </summary>
    public void ClearCombination() {
        if (CmbMode != null)
            Destroy(CmbMode);
        CmbMode = null;
        // The product is restored only while the render is still the selection; a product picked
        // in the meantime is left alone.
        if (CombinationTexture != null && TextureController.UserTexture.SelectTexture == CombinationTexture)
            Select(ProductTexture, ProductSizes[ProductTexture.name]);
        CombinationTexture = null;
    }
}
