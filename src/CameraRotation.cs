/*
 * Rotates its transform by mouse drag every frame while the component is enabled: yaw around world
 * up, pitch around its own right axis. Reset restores the local rotation captured in Awake.
 */
using UnityEngine;

/// <summary>
/// 拖动旋转摄像机（启用时有效），Reset 恢复初始角度
/// </summary>
public class CameraRotation : MonoBehaviour {
    public float Speed = 0.2f;
    public CameraRotationType RotationType = CameraRotationType.Inside;
    private Quaternion StartRotation;
    private Vector3 LastPosition;

    void Awake() {
        StartRotation = transform.localRotation;
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            LastPosition = Input.mousePosition;
        } else if (Input.GetMouseButton(0)) {
            // Speed converts pixels of drag into degrees of turn.
            Vector3 Delta = (Input.mousePosition - LastPosition) * Speed * (int)RotationType;
            LastPosition = Input.mousePosition;
            transform.Rotate(Vector3.up, -Delta.x, Space.World);
            transform.Rotate(Vector3.right, Delta.y, Space.Self);
        }
    }

    public void Reset() {
        transform.localRotation = StartRotation;
    }
}
