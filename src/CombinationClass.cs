using UnityEngine;

/// <summary>
/// 组合铺贴：花片（huapian）或转角波打线（zjbdx）的组合图案，在组合相机下编辑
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

    void Awake() {
        CmbObject = this;
    }

    public void CreatCombinationMode(string ModeName) {
        ClearCombination();
        CmbMode = GlobeClass.InstantiateFromBundles(ModeName, PublicModeClass.UserMode.CombinationCamera);
        IsChangeTexture = CmbMode != null;
    }

    public void ClearCombination() {
        if (CmbMode != null)
            Destroy(CmbMode);
        CmbMode = null;
    }
}
