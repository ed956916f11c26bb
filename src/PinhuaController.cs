using UnityEngine;

/// <summary>
/// 拼花：铺贴包中的拼花在拼花相机下预览（UIPinhua），应用后放进房间（PinhuaMode）
/// </summary>
public class PinhuaController : MonoBehaviour {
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
    /// 正在编辑拼花时，房间里的点击不铺贴
    /// </summary>
    public bool CreatPinhua {
        get { return UIPinhua != null && IsChangeTexture; }
    }

    void Awake() {
        UserController = this;
    }

    public void CreatPinHua(string ModeName) {
        if (UIPinhua != null)
            Destroy(UIPinhua);
        UIPinhua = GlobeClass.InstantiateFromBundles(ModeName, PublicModeClass.UserMode.PinhuaObject);
    }

    /// <summary>
    /// 把预览的拼花放进房间，替换原来的拼花
    /// </summary>
    public void SavePinhua() {
        if (UIPinhua == null)
            return;
        DeletePinhua();
        PinhuaMode = Instantiate(UIPinhua) as GameObject;
        PinhuaMode.name = UIPinhua.name;
        PinhuaMode.layer = LayerMask.NameToLayer("Pinhua");
        PinhuaMode.tag = "pinhua";
        PinhuaMode.transform.SetParent(ModeStaticClass.ModeClass.transform.parent, false);
    }

    public void DeletePinhua() {
        if (PinhuaMode != null)
            Destroy(PinhuaMode);
        PinhuaMode = null;
    }
}
