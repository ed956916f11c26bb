/*
 * Builds a list of paving entries from the paving.xml file in a given folder, puts under each
 * entry the products it names, and then swaps the order window for the package window. LoadPaving
 * starts the CreatPavingInformation coroutine. That coroutine clears PavingList, reads the XML,
 * groups the product names for each entry and matches them against GlobeClass.ProductNodes by cid.
 * Each product thumbnail gets ShowProduct as its click handler, and ShowProduct finds the product
 * again by title. BackOrderWindows reverses the window swap and empties the list, using the same
 * ClearList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.UI;
using DG.Tweening;


public class OrderPaving : MonoBehaviour
{
	public GameObject PackageWindows;
	public GameObject OrderWindows;
	public RectTransform PavingList;
	public void LoadPaving(string dirPath){
		string xmlpath = dirPath + "/paving.xml";
		StartCoroutine (CreatPavingInformation (xmlpath));
	}
	IEnumerator CreatPavingInformation(string xmlpath){
		
		// The waiting box stays up across every yield below and is closed only at the end, after
		// the windows are swapped.
		UguiWaitingBox.Show ("信息加载中...");
		ClearList (PavingList);//清除铺贴列表,并且清除资源
		PavingList.anchoredPosition=new Vector2(0,0);
		WWW LoadXml = new WWW ("file://" + GlobeClass.EscapeURL(xmlpath));//加载铺贴xml资源
		yield return LoadXml;//等待加载完该资源
		if (string.IsNullOrEmpty (LoadXml.error)) {//检查资源是否加载成功
			XmlDocument xmldoc = new XmlDocument ();
			xmldoc.LoadXml (LoadXml.text);//加载xml文档
			// Each child of the root note element is read as one paving entry, and its
			// productnames, objectname, pavingname and pavingnum attributes are read.
			XmlNodeList pavnodes = xmldoc.SelectSingleNode ("note").ChildNodes;//选择文档的根节点，并且找到根节点下所有的子节点
			// Keyed by objectname, so two entries with the same objectname make Add throw and end
			// the coroutine there. A Hashtable also enumerates in hash order, so entries need not
			// appear in file order.
			Hashtable PavingModes = new Hashtable ();//创建Hashtable对象存储铺贴遍历到的模型信息
			foreach (XmlNode node in pavnodes) {//便利根节点下所有子节点
				ArrayList productNames=new ArrayList();//存储铺贴下的产品，为遍历出的每个铺贴准备
				// productnames is a $-separated list: "A1$B2" gives A1 and B2. An empty attribute
				// still splits into one empty name.
				for(int i=0;i<node.Attributes["productnames"].Value.Split('$').Length;i++){
					productNames.Add(node.Attributes["productnames"].Value.Split('$')[i]);
				}
				//添加铺贴模型名为健，铺贴模型信息为值
				PavingModes.Add (node.Attributes ["objectname"].Value, new ModePavingInformation (node.Attributes ["pavingname"].Value,node.Attributes["pavingnum"].Value, productNames));
			}
			//遍历铺贴HashTable获得铺贴类的对象，将实例化铺贴UI放在铺贴列表父物体下
			foreach (DictionaryEntry entry in PavingModes) {//遍历铺贴HashTable对象
				ModePavingInformation paving = (ModePavingInformation)entry.Value;//从HashTable对象中取得铺贴类的对下
				if(paving.ProductNames.Count>0){
					GameObject pav = Instantiate (Resources.Load ("Order/PavingBase")) as GameObject;//创建铺贴包装实例,包含铺贴名称，位置，缩略图，以及需要铺贴缩略图列表结合
					pav.transform.SetParent (PavingList,false);//将实例化物体设为铺贴列表父物体的子集
					// The entry is named by its paving number, which also names the thumbnail file
					// below: p01 loads p01.jpg.
					pav.name=paving.PavingNum;
					pav.transform.localScale = new Vector3(1f, 1f, 1f);//实例化物体的scale由于父物体scale变化也会变化，所以恢复实例化物体的scale
					pav.transform.FindChild ("PavingText").GetComponent<Text> ().text = paving.PavingName + "\n" + paving.PavingNum.ToUpper ();//设置实例化单元中铺贴名称和铺贴位置
					// Picks the thumbnail folder from the paving type name; any other name leaves
					// the image as the prefab has it.
					switch (paving.PavingName) {//根据铺贴名称选择铺贴图片
					case "常规铺贴":
						pav.transform.FindChild ("PavingImage").GetComponent<RawImage> ().texture = GlobeClass.LoadTextureByPath (80, 80, GlobeClass.GetConventionImage_Path () + "/" + paving.PavingNum + ".jpg");
						break;
					case "组合铺贴":
						pav.transform.FindChild ("PavingImage").GetComponent<RawImage> ().texture = GlobeClass.LoadTextureByPath (80, 80, GlobeClass.GetHuapianImage_Path () + "/" + paving.PavingNum + ".jpg");
						break;
					case "不规则铺贴":
						pav.transform.FindChild ("PavingImage").GetComponent<RawImage> ().texture = GlobeClass.LoadTextureByPath (80, 80, GlobeClass.GetIrregularImage_Path () + "/" + paving.PavingNum + ".jpg");
						break;
					case "拼花":
						pav.transform.FindChild ("PavingImage").GetComponent<RawImage> ().texture = GlobeClass.LoadTextureByPath (80, 80, GlobeClass.GetPinhuaImage_Path () + "/" + paving.PavingNum + ".jpg");
						break;
					default:
						break;
					}
					for (int i=0; i<paving.ProductNames.Count; i++) {//遍历铺贴下的所有产品
						WWW LoadTexture = null;
						// Each product name is compared with every product node's cid, ignoring
						// case, and every matching node adds its own package.
						foreach (XmlNode node in GlobeClass.ProductNodes) {//遍历所有产品的节点
							if (node.Attributes ["cid"].Value.ToUpper () == paving.ProductNames [i].ToString ().ToUpper ()) {//判断模型节点和遍历到的铺贴节点下productname是否相同，相同即找到铺贴模型
								//找到铺贴下的产品资料，并且实例化一个产品资料包Btn
								GameObject pack = Instantiate (Resources.Load ("Order/PackageBase")) as GameObject;//实例化包装实例
								pack.name=node.Attributes["title"].Value;
								pack.transform.FindChild("ProductName").GetComponent<Text>().text=node.Attributes["title"].Value;//设置实例化包装名称
								pack.transform.FindChild("ProductType").GetComponent<Text>().text=node.Attributes ["ptitle"].Value;//设置产品类型
								pack.transform.FindChild("ProductSize").GetComponent<Text>().text=node.Attributes ["size"].Value;//设置产品尺寸
								// Products whose parentid equals UserProductPid take thumbnails
								// from the user product folder, and all others from the product
								// folder; ShowProduct applies the same rule.
								if (node.Attributes ["parentid"].Value == GlobeClass.UserProductPid) {//判断是不是自定义产品，如果是取自定义产品缩略图路径，否则取官网产品缩略图路径
									LoadTexture = new WWW ("file://" + GlobeClass.EscapeURL (GlobeClass.GetUserProduct_Path () + "/" + node.Attributes ["src"].Value));
								} else {
									LoadTexture = new WWW ("file://" + GlobeClass.EscapeURL (GlobeClass.GetProduct_Path () + "/" + node.Attributes ["src"].Value));
								}
								// A failed thumbnail load keeps the prefab's sprite but still adds
								// the package.
								yield return LoadTexture;//等待图片加载完毕
								if (string.IsNullOrEmpty (LoadTexture.error)) {//判断图片是否加载成功
									pack.transform.FindChild ("ProductImage").GetComponent<Image> ().sprite = GlobeClass.CreatSprite (LoadTexture.texture, 80, 80);//设置实例化包装图片
								}
								pack.transform.SetParent (pav.transform.FindChild ("ProductList").transform, false);//将实例化产品包装放在发现的铺贴下的产品列表下
								pack.transform.localScale = new Vector3 (1f, 1f, 1f);//实例化对做在父物体层级发生变化时，首相为了让父物体层级作为包装层级容器。保持scale不变化也是为了包装信息的正常显示
								// ShowProduct looks the product up by this package's name, which
								// was set from title above.
								pack.transform.FindChild ("ProductImage").GetComponent<ButtonClick>().ButtonOnClick+=ShowProduct;//添加点击缩略图显示产品
								LoadTexture=null;//释放WWW对象
								// Waits one more frame after each package, so the list fills in
								// gradually.
								yield return 0;//隔一帧
							}
						}
					}
					//可能会出现该铺贴下的所有产品都下架的情况，所以要有消息反馈
					if(pav.transform.FindChild("ProductList").transform.childCount==0){
						// Shown when none of the entry's names matched a product node, so its
						// ProductList stayed empty.
						pav.transform.FindChild("Message").GetComponent<Text>().text="该产品已经下架";
						pav.transform.FindChild("Message").gameObject.SetActive(true);
					}
				}
			}
		} else {
			Debug.Log (LoadXml.error);
		}
		// Runs on both the success path and the load-error path, so the package window opens with
		// an empty list even when paving.xml failed to load.
		Resources.UnloadUnusedAssets ();//卸载没使用的资源
		OrderWindows.SetActive (false);
		PackageWindows.SetActive (true);
		UguiWaitingBox.Close ();
	}
	/// <summary>
	/// Destroy only takes effect at the end of the frame, so DetachChildren is what empties the
	/// list at once and keeps old children out of childCount.
	/// </summary>
	private void ClearList(RectTransform List){
		for (int i = 0; i < List.childCount; i++) {//遍历列表中已经实例化的对象
			Destroy (List.GetChild (i).gameObject);//从缓存中移除
		}
		List.DetachChildren ();//解绑列表父物体上所有的子物体
		Resources.UnloadUnusedAssets ();//卸载没使用的资源
	}
	/// <summary>
	/// Walks up the menu tree from parentid. When the node with that tid has parent 6, its title is
	/// returned; otherwise the method recurses on that node's parent. For example, tid 12 under 9
	/// under 6 gives the title of 9, and no matching tid gives an empty string.
	/// </summary>
	string GetTypeFromProduct(string parentid){
		string result=string.Empty;
		foreach (XmlNode node in GlobeClass.ProductMenuNodes) {
			if (node.Attributes ["tid"].Value == parentid) {
				if (node.Attributes ["parentid"].Value == "6") {
					result = node.Attributes ["title"].Value;
					break;
				} else {
					result = GetTypeFromProduct (node.Attributes ["parentid"].Value);
					break;
				}
			}
		}
		return result;
	}
	void ShowProduct(Button Btn){
		foreach (XmlNode node in GlobeClass.ProductNodes) {
			// The button sits on the package's ProductImage, so its parent's name is the product
			// title; the first title that matches, ignoring case, wins.
			if (node.Attributes ["title"].Value.ToUpper () == Btn.transform.parent.name.ToUpper ()) {
				string number=node.Attributes ["title"].Value;
				string size=node.Attributes ["size"].Value;
				string description=string.Empty;
				// Title A1 and size 600x600 give 产品编号：A1, then spaces, then 产品尺寸：600x600; an empty
				// part is left out.
				if(!string.IsNullOrEmpty(number)){description="产品编号："+number+"        ";}
				if(!string.IsNullOrEmpty(size)){description+="产品尺寸："+size;}
				// The large view uses puthumb, while the list uses src.
				string path="file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path()+"/"+node.Attributes ["puthumb"].Value);
				if (node.Attributes ["parentid"].Value == GlobeClass.UserProductPid) {
					path="file://" + GlobeClass.EscapeURL(GlobeClass.GetUserProduct_Path()+"/"+node.Attributes ["puthumb"].Value);
				}
				uguiShowProduct.Show (path, description);
				break;
			}
		}
	}
	public void BackOrderWindows(){
		PackageWindows.SetActive (false);
		ClearList (PavingList);
		OrderWindows.SetActive (true);
		Resources.UnloadUnusedAssets ();
	}
}
