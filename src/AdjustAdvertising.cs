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
				// On screens wider than 1.4:1 the banner is removed and the panels grow upward by
				// its height to take its space.
				float aspet = (float)Screen.width / (float)Screen.height;
				if (aspet > 1.4f) {
						for (int i=0; i<Panels.Length; i++) {
								Panels [i].offsetMax = new Vector2 (Panels [i].offsetMax.x, Panels [i].offsetMax.y + Advertising.GetComponent<RectTransform> ().sizeDelta.y);
						}
						Destroy (Advertising);
				}
		}

		// Use this for initialization
		void Start () {
				// Advertising is checked because Awake may already have destroyed it; Unity's null
				// check then fails.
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
				XmlNodeList AdvertisingList = xmld.SelectSingleNode ("note").ChildNodes;
		
				AdvertisingData = new Hashtable ();
				foreach (XmlNode XN in AdvertisingList) {
						// Duplicate ids are skipped, so only the first entry per id gets a banner
						// and a number toggle.
						if (!AdvertisingData.Contains (XN.Attributes ["id"].Value)) {
								AdvertisingData.Add (XN.Attributes ["id"].Value, XN);
								GameObject Object1 = Instantiate (Resources.Load ("AdvertisingBase")) as GameObject;
								// Banner and toggle share the id as their name; SetNumber and
								// Item_Click look them up by it.
								Object1.name = XN.Attributes ["id"].Value;
								// Each entry needs id and thumb attributes and the thumb file must
								// exist; otherwise loading throws.
								Object1.GetComponent<Image> ().sprite = GlobeClass.CreatSprite (File.ReadAllBytes (GlobeClass.GetProduct_Path () + "/" + XN.Attributes ["thumb"].Value));
								Object1.transform.SetParent (this.AdvertisingList, false);
								GameObject Object2 = Instantiate (Resources.Load ("NumberBase")) as GameObject;
								Object2.name = XN.Attributes ["id"].Value;
								Object2.GetComponent<Toggle> ().group = this.NumberList.GetComponent<ToggleGroup> ();
								Object2.transform.SetParent (this.NumberList, false);
						}
				}
				// The scroll view is refreshed once after all items are added so it picks up the
				// new children.
				AdvertisingController.Refresh ();
		}

		public void SetNumber (UI_Control_ScrollFlow_Item Item) {
				NumberList.FindChild (Item.name).GetComponent<Toggle> ().isOn = true;
		}

		public void Item_Click (UI_Control_ScrollFlow_Item Item) {
				if (AdvertisingData.Contains (Item.name)) {
						XmlNode XN = (XmlNode)AdvertisingData [Item.name];
						// An empty url attribute means the banner opens nothing.
						if (XN.Attributes ["url"].Value != string.Empty) {
								Application.OpenURL (XN.Attributes ["url"].Value);
						}
				}
		}
}
