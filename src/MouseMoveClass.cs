/*
 * Reports how far the pointer has moved on each axis since that axis was last read or since
 * Initialize. X and Y keep separate baselines, so reading one does not reset the other.
 */
using UnityEngine;

/// <summary>
/// 指针移动量：自上次调用（或Initialize）以来的移动
/// </summary>
public static class MouseMoveClass {
    private static Vector3 LastPosition;

    public static void Initialize() {
        LastPosition = Input.mousePosition;
    }

    public static float MoveX() {
        float Move = Input.mousePosition.x - LastPosition.x;
        LastPosition.x = Input.mousePosition.x;
        return Move;
    }

    public static float MoveY() {
        float Move = Input.mousePosition.y - LastPosition.y;
        LastPosition.y = Input.mousePosition.y;
        return Move;
    }
}
