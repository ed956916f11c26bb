/*
 * Keeps one floating-ball object, loaded from Resources, alive across scene loads. Only the first
 * create loads it; later calls just show it, and Show and Hide do nothing before it exists.
 */
using UnityEngine;

/// <summary>
/// 悬浮按钮：创建一次，切换场景后仍然保留
/// </summary>
public class FloatingController : MonoBehaviour {
    private static GameObject FloatingBall;

    public static void CreatFloatingBall() {
        if (FloatingBall == null) {
            FloatingBall = Instantiate(Resources.Load("FloatingBall")) as GameObject;
            FloatingBall.name = "FloatingBall";
            DontDestroyOnLoad(FloatingBall);
        }
        Show();
    }

    public static void Show() {
        if (FloatingBall != null) {
            FloatingBall.SetActive(true);
        }
    }

    public static void Hide() {
        if (FloatingBall != null) {
            FloatingBall.SetActive(false);
        }
    }
}
