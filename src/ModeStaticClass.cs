using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// 场景根物体：每个房间场景一个，房间的墙地面、相机、定位标记、倒影和阴影都挂在它的父物体下
/// </summary>
public class ModeStaticClass : MonoBehaviour {
    public static ModeStaticClass ModeClass;
    /// <summary>
    /// 全景场景（相机可环绕）
    /// </summary>
    public bool IsPanoramic;
    /// <summary>
    /// 可更换造型（PSB）的场景
    /// </summary>
    public bool IsPSB;
    public CameraOrbitController CameraOrbitController;
    public GameObject LocationObject;
    /// <summary>
    /// 有砖缝的面（地面）：名字 → ZhuanFeng
    /// </summary>
    [System.NonSerialized]
    public Hashtable HaveZhuanFeng = new Hashtable();
    [System.NonSerialized]
    public Material Reflection;
    public GameObject ReflectionGO;
    public Transform Shadow;
    public GameObject ShadowGO;
    public float ReflectionDepth;
    public bool IsEnableShadow;

    void Awake() {
        ModeClass = this;
        // The room, opened on top of the scene library, becomes the active scene and the library is hidden
        // until UIController.BackSceneKu shows it again.
        Scene Library = SceneManager.GetSceneByName(GlobeClass.HideScene);
        SceneManager.SetActiveScene(gameObject.scene);
        if (Library.IsValid() && Library != gameObject.scene) {
            foreach (GameObject Root in Library.GetRootGameObjects()) {
                Root.SetActive(false);
            }
        }
        // The floors of the room carry grout; RejectController gives them the selected grout when it starts.
        foreach (Transform child in transform.parent) {
            if (child.gameObject.layer == LayerMask.NameToLayer("House") && child.tag == "floor") {
                HaveZhuanFeng[child.name] = new ZhuanFeng(0, 0);
            }
        }
    }

    /// <summary>
    /// 按名字找房间中的物体，没有时返回null
    /// </summary>
    public GameObject GetGameObject(string name) {
        Transform t = transform.parent.Find(name);
        return t == null ? null : t.gameObject;
    }

    /// <summary>
    /// 按造型类型找房间中的物体，没有时返回null
    /// </summary>
    public GameObject GetGameObjectByBJQType(string type) {
        foreach (Transform child in transform.parent) {
            BJQType bjq = child.GetComponent<BJQType>();
            if (bjq != null && bjq.Type.ToString() == type) {
                return child.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// 根据类型以及贴图替换相关模型的贴图（该类型及以它开头的类型，如HQB与HQBQB）
    /// </summary>
    public void SetBJQTypeImage(Texture2D image, string type) {
        foreach (Transform child in transform.parent) {
            BJQType bjq = child.GetComponent<BJQType>();
            if (bjq != null && bjq.Type.ToString().StartsWith(type) && child.GetComponent<MeshRenderer>() != null) {
                bjq.Image = image;
                child.GetComponent<MeshRenderer>().material.mainTexture = image;
            }
        }
    }
}

/// <summary>
/// 一个面的砖缝：砖缝贴图序号与颜色序号（RejectController的列表）
/// </summary>
public struct ZhuanFeng {
    public int ZhuanFengIndex;
    public int ColorIndex;
    public ZhuanFeng(int zhuanFengIndex, int colorIndex) {
        ZhuanFengIndex = zhuanFengIndex;
        ColorIndex = colorIndex;
    }
}
