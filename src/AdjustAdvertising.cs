/*
 * Shows or removes an advertising banner depending on the screen's shape, and fills it from an XML
 * list. Awake measures the aspect ratio. On wide screens it grows each panel upward by the
 * banner's height and destroys the banner. Start then checks whether the banner reference is still
 * set. If it is, Start hooks the scroll control's events and loads the entries, building one
 * banner image and one number toggle per unique id, both named by that id. The shared names let
 * SetNumber and Item_Click map a scrolled or clicked item back to its toggle and XML node.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml;
using System.IO;

public class AdjustAdvertising : MonoBehaviour {

		public GameObject Advertising;
		public RectTransform[] Panels;
		public UI_Control_ScrollFlow AdvertisingController;
		public RectTransform AdvertisingList;
		public RectTransform NumberList;

		Hashtable AdvertisingData;

		void Awake () {
				float aspet = (float)Screen.width / Screen.height;
				// Example: 1920x1080 gives about 1.78, above 1.4, so the banner is removed;
				// 1024x768 gives about 1.33 and keeps it.
				if (aspet > 1.4f) {
						for (int i=0; i<Panels.Length; i++) {
								Panels [i].offsetMax = new Vector2 (Panels [i].offsetMax.x, Panels [i].offsetMax.y + Advertising.GetComponent<RectTransform> ().sizeDelta.y);
						}
						Destroy (Advertising);
				}
		}

		// Use this for initialization
		void Start () {
				if (Advertising != null) {
						AdvertisingList.GetComponent<UI_Control_ScrollFlow> ().MoveEnd += SetNumber;
						AdvertisingList.GetComponent<UI_Control_ScrollFlow> ().ItemClick += Item_Click;
						LoadAdvertising ();
				}
		}

		void LoadAdvertising () {
				string path = GlobeClass.GetXml_Path () + "/pads.xml";
				XmlDocument xmld = new XmlDocument ();
				xmld.Load (path);
				XmlNodeList AdvertisingNodes = xmld.SelectSingleNode ("note").ChildNodes;
		
				AdvertisingData = new Hashtable ();
				foreach (XmlNode XN in AdvertisingNodes) {
						// Only the first node with a given id is used; later nodes with the same
						// id are skipped.
						if (!AdvertisingData.Contains (XN.Attributes ["id"].Value)) {
								AdvertisingData.Add (XN.Attributes ["id"].Value, XN);
								GameObject Banner = Instantiate (Resources.Load ("AdvertisingBase")) as GameObject;
								Banner.name = XN.Attributes ["id"].Value;
								Banner.GetComponent<Image> ().sprite = GlobeClass.CreatSprite (File.ReadAllBytes (GlobeClass.GetProduct_Path () + "/" + XN.Attributes ["thumb"].Value));
								Banner.transform.SetParent (this.AdvertisingList, false);
								GameObject NumberToggle = Instantiate (Resources.Load ("NumberBase")) as GameObject;
								NumberToggle.name = XN.Attributes ["id"].Value;
								NumberToggle.GetComponent<Toggle> ().group = this.NumberList.GetComponent<ToggleGroup> ();
								NumberToggle.transform.SetParent (this.NumberList, false);
						}
				}
				// Refresh runs after all banners are parented, so the scroll control sees the full
				// list.
				AdvertisingController.Refresh ();
		}

		public void SetNumber (UI_Control_ScrollFlow_Item Item) {
				// The toggle is found by the item's name, which matches its id; the ToggleGroup
				// turns the others off.
				NumberList.FindChild (Item.name).GetComponent<Toggle> ().isOn = true;
		}

		public void Item_Click (UI_Control_ScrollFlow_Item Item) {
				if (AdvertisingData.Contains (Item.name)) {
						XmlNode XN = (XmlNode)AdvertisingData [Item.name];
						if (XN.Attributes ["url"].Value != string.Empty) {
								Application.OpenURL (XN.Attributes ["url"].Value);
						}
				}
		}
}
