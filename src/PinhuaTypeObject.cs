/*
 * Opens the pinhua window when this object is double-clicked. Each frame, while the pointer is off
 * the UI, a left-button release is raycast against the Pinhua layer and matched to this object by
 * name. Two matching releases within 0.18 seconds call Double_Click.
 */
using UnityEngine;

public class PinhuaTypeObject : MonoBehaviour {

		public PinhuaType Type;

		public float PinhuaCameraSize;

		bool IsDown = false;
		float LastReleaseTime;

		Ray ray;
		RaycastHit hit;

		void Double_Click(){
				UIController.UIObject.ShowPinhuaWidows ();
		}

		// Update is called once per frame
		void  Update (){
				if (!IPointerOverUI.Instance.IsPointerOverUIObject ()) {
						if (Input.GetMouseButtonUp (0)) {
								ray = Camera.main.ScreenPointToRay (Input.mousePosition);
								if (Physics.Raycast (ray, out hit, 100f, 1 << LayerMask.NameToLayer ("Pinhua"))) {
										if (hit.collider.name == this.name) {
												IsDown = true;
										}
								}
						}
		
						if (Input.GetMouseButtonUp (0) && IsDown) {
								ray = Camera.main.ScreenPointToRay (Input.mousePosition);
								if (Physics.Raycast (ray, out hit, 100f, 1 << LayerMask.NameToLayer ("Pinhua"))) {
										if (hit.collider.name == this.name) {
												// On phones only single-finger releases count, so
												// multi-touch gestures do not record a click time.
												if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
														if (Input.touchCount == 1) {
																if (Time.time - LastReleaseTime <= 0.18f) {
																		Double_Click ();	
																}
																LastReleaseTime = Time.time;
														}	
												} else {
														if (Time.time - LastReleaseTime <= 0.18f) {
																Double_Click ();
														}
														LastReleaseTime = Time.time;
												}
										}
								}
						}
				}
		}
}
