/*
 * Turns the room camera by mouse drag, but only while IsMove is set. Inside mode turns the camera
 * in place; Outside mode orbits Target, or the camera's own position when Target is null.
 */
using UnityEngine;

/// <summary>
/// 房间相机：IsMove时拖动旋转。Inside在原地环视，Outside绕Target环绕
/// </summary>
public class CameraOrbitController : MonoBehaviour {
    public CameraRotationType RotationType = CameraRotationType.Inside;
    public Transform Target;
    public float Speed = 0.2f;
    [System.NonSerialized]
    public bool IsMove;
    private Vector3 LastPosition;
    private bool IsDrag;

    void Update() {
        if (!IsMove)
            return;
        if (Input.GetMouseButtonDown(0)) {
            // A press on the UI (a button, a product dragged out of the panel) does not turn the camera.
            IsDrag = !IPointerOverUI.Instance.IsPointerOverUIObject();
            LastPosition = Input.mousePosition;
        } else if (Input.GetMouseButton(0) && IsDrag) {
            // The integer value of RotationType multiplies the drag, so it scales the turn and its
            // sign sets the direction.
            Vector3 Delta = (Input.mousePosition - LastPosition) * Speed * (int)RotationType;
            LastPosition = Input.mousePosition;
            Vector3 Pivot = RotationType == CameraRotationType.Outside && Target != null ? Target.position : transform.position;
            // Horizontal drag turns around world up and vertical drag around the camera's current
            // right axis. The same turn moves the position about the pivot and rotates the camera,
            // so its view relative to the pivot is kept.
            Quaternion Turn = Quaternion.AngleAxis(-Delta.x, Vector3.up) * Quaternion.AngleAxis(Delta.y, transform.rotation * Vector3.right);
            transform.position = Pivot + Turn * (transform.position - Pivot);
            transform.rotation = Turn * transform.rotation;
        }
    }
}
