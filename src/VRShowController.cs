/*
 * Switches between the normal camera and UI and a VR camera and canvas loaded from Resources.
 * While VR is shown, a click reveals its close button and the button hides again after two
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class VRShowController : MonoBehaviour {
    public GameObject MainCamera;
    private GameObject VRCamera;
    public GameObject UI;
    private GameObject VRUI;
    private GameObject CloseVRBtn;
    private float UIShowTime;
    public void ShowVR(Button Btn) {
        VRUI = Instantiate(Resources.Load("VRCanvas")) as GameObject;
        VRUI.transform.localScale = new Vector3(1, 1, 1);
        CloseVRBtn = VRUI.transform.FindChild("UIWindow/CloseVRBtn").gameObject;
        CloseVRBtn.GetComponent<ButtonClick>().ButtonOnClick += CloseVR;
        VRCamera = Instantiate(Resources.Load("VRCamera")) as GameObject;
        VRCamera.transform.localScale = new Vector3(1, 1, 1);
        // The VR camera starts at the main camera's position.
        VRCamera.transform.position = MainCamera.transform.position;
        MainCamera.SetActive(false);
        UI.SetActive(false);
        VRCamera.SetActive(true);
        VRUI.SetActive(true);
    }
    public void CloseVR(Button Btn) {
        MainCamera.SetActive(true);
        UI.SetActive(true);
        Destroy(VRCamera);
        Destroy(VRUI);
    }
    void Update() {
        // After CloseVR destroys the canvas, this reference compares equal to null, so Update does
        // nothing until ShowVR runs again.
        if (VRUI == null) {
            return;
        }
        if (VRUI.activeSelf && Input.GetMouseButtonDown(0)) {
            CloseVRBtn.SetActive(true);
            // Each press resets the timer, so the button stays until two seconds after the last
            // click.
            UIShowTime = 0;
        }
        if (CloseVRBtn.activeSelf) {
            UIShowTime += Time.deltaTime;
            if (UIShowTime > 2) {
                CloseVRBtn.SetActive(false);
            }
        }
    }
}
