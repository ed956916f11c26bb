/*
 * Holds scene map size values in static fields that any code can read; Awake fills them from the
 * inspector's sceneSize.
 */
using UnityEngine;

/// <summary>
/// 场景地图材质UV值
/// </summary>
public class SceneModeUVSize : MonoBehaviour {
    public int sceneSize;
    /// <summary>
    /// 场景地图宽度
    /// </summary>
    public static int floor_width = 0;

    /// <summary>
    /// 场景地图高度
    /// </summary>
    public static int floor_height;

    public static int Wall_width;

    public static int Wall_height;

    public static int yaoxian_width;

    public static int bjq_width;

    public static int bjq_height;

    public static bool isRotate=false;

    public static bool isMove = false;

    void Awake()
    {
        SetSceneSize(sceneSize);
    }

    public static void SetSceneSize(int _sceneSize)
    {
        // Only size 0 is handled, setting every size to 1000; any other value leaves the statics
        // as they were, with floor_width still 0.
        switch (_sceneSize)
        {
            case 0:
                floor_width =1000;
                floor_height = 1000;
                Wall_width = 1000;
                Wall_height = 1000;
                yaoxian_width = 1000;
                bjq_width = 1000;
                bjq_height = 1000;
                break;
            default:
                break;
        }
    }
}
