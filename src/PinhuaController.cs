/*
 * Builds a pinhua preview from a bundle, keeps its parts textured with the product selected in
 * TextureController, and copies the preview into the room. CreatPinHua must run first. It fills
 * UIPinhua, gives every part the current selection and the joint size and color from
 * RejectController, then calls Initialize. While UIPinhua exists and IsChangeTexture is set,
 * Update applies each new selection to the part named by PinhuaPiece, which ChangePinhuaPiece sets
 * from toggles. SavePinhua replaces PinhuaMode with a clone of the preview, and DeletePinhua
 * removes it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拼花：铺贴包中的拼花在拼花相机下预览（UIPinhua），窗口打开时选中的产品贴到所选的拼花部件上，应用后放进房间（PinhuaMode）
/// </summary>
public class PinhuaController : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it refers to the last instance that woke.
    /// </summary>
    public static PinhuaController UserController;
    /// <summary>
    /// 大砖波打线
    /// </summary>
    public bool DaZhuanBoDaXian;
    [System.NonSerialized]
    public GameObject PinhuaMode;
    [System.NonSerialized]
    public GameObject UIPinhua;
    [System.NonSerialized]
    public bool IsChangeTexture;
    /// <summary>
    /// 要换的部件：Huapian、Zhuanjiao、Bodaxian、Bodaxian2
    /// </summary>
    [System.NonSerialized]
    public string PinhuaPiece = "Huapian";
    /// <summary>
    /// The last selected texture that Update has seen, compared by reference to detect a new
    /// selection.
    /// </summary>
    private Texture2D PieceTexture;

    /// <summary>
    /// 正在编辑拼花时，房间里的点击不铺贴
    /// </summary>
    public bool CreatPinhua {
        get { return UIPinhua != null && IsChangeTexture; }
    }

    void Awake() {
        UserController = this;
    }

    /// <summary>
    /// 拼花窗口打开时，新选的产品换到所选的部件上
    /// </summary>
    void Update() {
        // The seen texture is recorded even when no pinhua is being edited, so Update does not
        // apply a product that was selected before the window opened. Only selections changed
        // while CreatPinhua holds reach the part.
        if (TextureController.UserTexture.SelectTexture == PieceTexture)
            return;
        PieceTexture = TextureController.UserTexture.SelectTexture;
        if (CreatPinhua)
            SetPiece(UIPinhua, PinhuaPiece, PieceTexture);
    }

    public void ChangePinhuaPiece(Toggle Tog) {
        // Toggles in a group also report being switched off, so only the toggle that turns on sets
        // the piece. Its GameObject name must be Huapian, Zhuanjiao, Bodaxian or Bodaxian2 for
        // SetPiece to match it.
        if (Tog.isOn)
            PinhuaPiece = Tog.name;
    }

    /// <summary>
    /// 生成拼花预览，各部件先贴上选中的产品，砖缝取砖缝面板选中的大小和颜色
    /// </summary>
    public void CreatPinHua(string ModeName) {
        // Destroy takes effect at the end of the frame, so the old preview lingers briefly but is
        // no longer referenced.
        if (UIPinhua != null)
            Destroy(UIPinhua);
        UIPinhua = GlobeClass.InstantiateFromBundles(ModeName, PublicModeClass.UserMode.PinhuaObject);
        if (UIPinhua == null)
            return;
        // Every part gets the current selection. When nothing is selected, SetPiece skips them all
        // and the bundle's own textures stay.
        foreach (string Piece in new string[] { "Zhuanjiao", "Bodaxian", "Bodaxian2", "Huapian" })
            SetPiece(UIPinhua, Piece, TextureController.UserTexture.SelectTexture);
        // Joint size and color are copied from the joint panel before InitializePinhua, so they
        // are in place when Initialize runs.
        if (UIPinhua.GetComponent<PinhuaChildPosition>() != null) {
            UIPinhua.GetComponent<PinhuaChildPosition>().ZFIndex = RejectController.Init.ZhuanfengIndex;
            UIPinhua.GetComponent<PinhuaChildPosition>().ZFColorIndex = RejectController.Init.ZhuanfengColorIndex;
        }
        if (UIPinhua.GetComponent<Pinhua2ChildPosition>() != null) {
            UIPinhua.GetComponent<Pinhua2ChildPosition>().ZFIndex = RejectController.Init.ZhuanfengIndex;
            UIPinhua.GetComponent<Pinhua2ChildPosition>().ZFColorIndex = RejectController.Init.ZhuanfengColorIndex;
        }
        InitializePinhua(UIPinhua);
    }

    /// <summary>
    /// A null texture leaves the part unchanged. Bodaxian2 exists only on Pinhua2ChildPosition, so
    /// that name does nothing on a PinhuaChildPosition, and an unknown name does nothing on either.
    /// </summary>
    void SetPiece(GameObject Pinhua, string Piece, Texture2D Tex) {
        if (Tex == null)
            return;
        PinhuaChildPosition Ph01 = Pinhua.GetComponent<PinhuaChildPosition>();
        if (Ph01 != null) {
            if (Piece == "Zhuanjiao") Ph01.Zhuanjiao = Tex;
            if (Piece == "Bodaxian") Ph01.Bodaxian = Tex;
            if (Piece == "Huapian") Ph01.Huapian = Tex;
        }
        Pinhua2ChildPosition Ph02 = Pinhua.GetComponent<Pinhua2ChildPosition>();
        if (Ph02 != null) {
            if (Piece == "Zhuanjiao") Ph02.Zhuanjiao = Tex;
            if (Piece == "Bodaxian") Ph02.Bodaxian = Tex;
            if (Piece == "Bodaxian2") Ph02.Bodaxian2 = Tex;
            if (Piece == "Huapian") Ph02.Huapian = Tex;
        }
    }

    /// <summary>
    /// Initialize is called on whichever of the two layout components the object carries, or on
    /// both.
    /// </summary>
    void InitializePinhua(GameObject Pinhua) {
        if (Pinhua.GetComponent<PinhuaChildPosition>() != null)
            Pinhua.GetComponent<PinhuaChildPosition>().Initialize();
        if (Pinhua.GetComponent<Pinhua2ChildPosition>() != null)
            Pinhua.GetComponent<Pinhua2ChildPosition>().Initialize();
    }

    /// <summary>
    /// 把预览的拼花放进房间，替换原来的拼花并留在它的位置（第一次放在地面中间）；砖缝按记下的大小和颜色恢复
    /// </summary>
    public void SavePinhua() {
        if (UIPinhua == null)
            return;
        // The old room copy's transform is used when there is one. Otherwise the first child
        // tagged floor under the parent of ModeStaticClass.ModeClass is used.
        Transform Place = PinhuaMode != null ? PinhuaMode.transform : null;
        foreach (Transform Child in ModeStaticClass.ModeClass.transform.parent) {
            if (Place == null && Child.tag == "floor")
                Place = Child;
        }
        Vector3 Position = Place.position;
        // Position and rotation are read before DeletePinhua, which nulls PinhuaMode. A first
        // placement gets no rotation.
        Quaternion Rotation = PinhuaMode != null ? PinhuaMode.transform.rotation : Quaternion.identity;
        DeletePinhua();
        // The clone copies the preview together with its components and their textures. The name
        // is reset because Unity appends (Clone).
        PinhuaMode = Instantiate(UIPinhua) as GameObject;
        PinhuaMode.name = UIPinhua.name;
        PinhuaMode.layer = LayerMask.NameToLayer("Pinhua");
        PinhuaMode.tag = "pinhua";
        PinhuaMode.transform.position = Position;
        PinhuaMode.transform.rotation = Rotation;
        // Joint indices are copied from the preview's component explicitly, and then Initialize
        // runs on the room copy.
        if (PinhuaMode.GetComponent<PinhuaChildPosition>() != null) {
            PinhuaMode.GetComponent<PinhuaChildPosition>().ZFIndex = UIPinhua.GetComponent<PinhuaChildPosition>().ZFIndex;
            PinhuaMode.GetComponent<PinhuaChildPosition>().ZFColorIndex = UIPinhua.GetComponent<PinhuaChildPosition>().ZFColorIndex;
        }
        if (PinhuaMode.GetComponent<Pinhua2ChildPosition>() != null) {
            PinhuaMode.GetComponent<Pinhua2ChildPosition>().ZFIndex = UIPinhua.GetComponent<Pinhua2ChildPosition>().ZFIndex;
            PinhuaMode.GetComponent<Pinhua2ChildPosition>().ZFColorIndex = UIPinhua.GetComponent<Pinhua2ChildPosition>().ZFColorIndex;
        }
        InitializePinhua(PinhuaMode);
    }

    public void DeletePinhua() {
        if (PinhuaMode != null)
            Destroy(PinhuaMode);
        PinhuaMode = null;
    }
}
