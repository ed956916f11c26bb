using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Xml;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Lists DIY series and products for the open scene and swaps room models loaded from asset
/// bundles.
/// </summary>
public class PSBLoadProduct : MonoBehaviour {

	public XmlNodeList PSBProductNodes;
	public RectTransform MenuList;
	public RectTransform ProductList;
	public static PSBLoadProduct Init;
	void Start(){
		// The first instance to start becomes the shared Init; later ones leave it unchanged.
		if (Init == null) {
			Init = this;
		}
	}
	/// <summary>
	/// 判断如果创建的每个系列获得选中项孩子的数目为0，则加载该系列下的模型信息，否则不加载
	/// </summary>
	public void LoadStyle(){
		// Menus are built only once per scene; later calls leave the existing menu untouched.
		if ( MenuList.childCount==0) {
			LoadMenu ();
		}
	}
	/// <summary>
	/// 加载系列
	/// </summary>
	void LoadMenu(){
		//获得所有模型的信息
		GlobeClass.GetPSBProducts ();
		//如果加载的xml总，包含将要打开的场景
		if (GlobeClass.PSBProducts.Contains (GlobeClass.OpenSceneName)) {
			//根据打开的场景名获得对应的DIY模型节点
			XmlNode modenode = (XmlNode)GlobeClass.PSBProducts [GlobeClass.OpenSceneName];
			//找到DIY所有的模型节点
			PSBProductNodes = modenode.SelectNodes ("model");
			//根据打开的场景名获得对应的DIY系列id,string[]
			string[] menuid = modenode.SelectNodes ("menu") [0].Attributes ["ids"].Value.Split (',');
			// A menu id with no entry in PSBMenus is skipped.
			if (MenuList.childCount == 0) {
				//实例化每个系列名字
				for(int i=0;i<menuid.Length;i++){
					if (GlobeClass.PSBMenus.Contains (menuid [i])) {
						XmlNode node=(XmlNode)GlobeClass.PSBMenus[menuid[i]];
						GameObject MenuObject = Instantiate (Resources.Load ("Prefabs/DIYProductXiLieBase")) as GameObject;//实例化产品系列菜单Toggle
						MenuObject.name = node.Attributes ["id"].Value;//菜单额名字设为产品id
						MenuObject.transform.GetComponent<RectTransform>().FindChild ("Label").GetComponent<Text> ().text = node.Attributes ["title"].Value;//设置菜单文本
						MenuObject.GetComponent<Toggle> ().group = MenuList.GetComponent<ToggleGroup> ();
						MenuObject.transform.GetComponent<RectTransform>().SetParent (MenuList,false);//设置菜单Toggle父物体
						MenuObject.GetComponent<Toggle>().isOn=false;
						MenuObject.GetComponent<ToggleValueChange>().ValueChange+=Menu_Click;
					}
				}
			}
		}
		if (MenuList.childCount > 0) {
			// Turning on the first menu raises Menu_Click, which loads that series' products.
			MenuList.GetChild (0).GetComponent<Toggle> ().isOn = true;//设置第一个菜单选中，目的是进入该场景就加载第一个菜单下的产品
		}
	}
	/// <summary>
	/// 菜单选中状态发生变化时设置其可交互状态，选中时加载该系列下的产品
	/// </summary>
	/// <param name="Tog"></param>
	void Menu_Click(Toggle Tog){
		if (Tog.isOn) {
			// A selected toggle is made non-interactive so it cannot be clicked again; turning it
			// off restores it.
			Tog.interactable=false;
			// A series still loading is stopped, so its products do not join the new list.
			StopCoroutine ("LoadProduct");
			StartCoroutine ("LoadProduct", Tog.name);//加载选中的系列下的所有产品
					} else {
			Tog.interactable=true;
		}
	}
	/// <summary>
	/// 加载所选产品
	/// </summary>
	/// <param name="ParentId">菜单id</param>
	IEnumerator LoadProduct(string ParentId){
		yield return null;
		ClearList (ProductList);//清空产品列表和释放产品列表实例化对象持有的资源
		// Clears the scroll velocity so leftover inertia does not move the reset list.
		ProductList.transform.parent.parent.GetComponent<ScrollRect> ().velocity=Vector2.zero;//获得产品显示区域的父物体Scrollrect，将它的惯性设为Vector2.zero，否则当切换界面是会出现ProductView名下的ProductList瞬移，是因为SrollRect惯性作用
		ProductList.anchoredPosition = new Vector2 (0, ProductList.anchoredPosition.y);
		WWW LoadTexture = null;
		//找产品的父物体id和菜单id相同的产品节点
		foreach (XmlNode node in PSBProductNodes) {
			if (node.Attributes ["parentid"].Value == ParentId) {
				GameObject go = Instantiate (Resources.Load ("Prefabs/DIYPSBBase")) as GameObject;//加载包装
				// The name "number_type" is also the asset bundle file name that Product_Click
				// loads.
				go.name = node.Attributes ["number"].Value+"_"+node.Attributes ["type"].Value;//包装名字修改为型号
				go.transform.FindChild ("ProductName").GetComponent<Text> ().text = node.Attributes ["number"].Value.ToUpper ();//设置包装标签文本
				// Products already in the scene start on and locked.
				if (IsModeExists (go.name.ToUpper ())) {
					go.GetComponent<Toggle> ().isOn = true;//设置已开启
					go.GetComponent<Toggle> ().interactable = false;
				}
				go.GetComponent<Toggle> ().group = ProductList.GetComponent<ToggleGroup> ();//设置包装点击菜单的toggle组
				// Placed in the list before its thumbnail loads, so a load stopped by another series
				// leaves nothing outside the list that the next ClearList would miss.
				go.transform.SetParent (ProductList,false);//设置包装生成在产品的显示列表下
				//加载包装缩略图
				LoadTexture=new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path()+"/"+node.Attributes ["thumb"].Value));
				yield return LoadTexture;
				if(string.IsNullOrEmpty(LoadTexture.error)){
					go.transform.FindChild ("ProductImage").GetComponent<Image> ().sprite = GlobeClass.CreatSprite (LoadTexture.texture,100,100);
				}
				go.GetComponent<ToggleValueChange>().ValueChange+=Product_Click;//包装响应切换事件
			}
		}
	}
	/// <summary>
	/// 点击产品产品包装缩略图触发事件
	/// </summary>
	/// <param name="Tog">Tog.</param>
	void Product_Click(Toggle Tog){
		if (Tog.isOn) {
			Tog.interactable=false;
			string LoadPath=GlobeClass.GetProduct_Path()+"/"+Tog.name;//获得选中产品包装的产品名字，以此为了加载Assetbundle资源。
			StartCoroutine (LoadMode (LoadPath));//加载产品
		}else{
			Tog.interactable=true;
		}
	}
	/// <summary>
	/// 加载DIY模型
	/// </summary>
	/// <param name="FilePath">Mode path.</param>
	IEnumerator LoadMode(string FilePath){
		//打开等待框
		UguiWaitingBox.Show("更换中...");
		//此处进行了本地估计异步加载
		AssetBundleCreateRequest ABWWW = AssetBundle.LoadFromFileAsync (FilePath);
		yield return ABWWW;
		//关闭等待框
		UguiWaitingBox.Close();
		// Throws when the file is missing or not a bundle, since assetBundle is then null.
		AssetBundle ModeAB = ABWWW.assetBundle;//加载AssetBundle对象
		string[] Names = ModeAB.GetAllAssetNames ();//获得AssetBundle的所有资源路径名
		for (int i=0; i<Names.Length; i++) {
			string Name = GlobeClass.GetAssetBundleName (Names [i]);//根据路径获得AssetBundle名称
			GameObject NewMode = Instantiate (ModeAB.LoadAsset (Name)) as GameObject;//负载出名字对应的物体。
			//在生成新型号前保存旧型号的贴图，方便新型号加载的时候使用旧型号的贴图
			BJQType NewModeType = NewMode.GetComponent<BJQType> ();//获得模型的类型组建
			// Old models are looked up before the new one is renamed and placed, so the lookup
			// only finds existing models.
			GameObject OldMode = ModeStaticClass.ModeClass.GetGameObjectByBJQType (NewModeType.Type.ToString ());//获得相同类型的旧模型
			GameObject OldModeQB = ModeStaticClass.ModeClass.GetGameObjectByBJQType (NewModeType.Type.ToString () + "QB");//获得相同类型的旧模型地台
			if (NewModeType.Image!=null) {
				ModeStaticClass.ModeClass.SetBJQTypeImage (NewModeType.Image,NewModeType.Type.ToString());//根据类型以及贴图替换相关模型的贴图
			}
			NewMode.name = Name.ToUpper ();//重命名为实例化出的模型
			if (OldMode != null) {//将旧模型的贴图复制给新模型
				// Carries the old model's texture over to the replacement; this reads material,
				// which creates per-object material copies.
				NewMode.GetComponent<MeshRenderer>().material.mainTexture=OldMode.GetComponent<MeshRenderer>().material.mainTexture;
				Destroy (OldMode);//删除旧模型
			}
			if (OldModeQB != null) {
				Destroy (OldModeQB);//删除地台
			}
			// Places the new model beside the ModeStaticClass object in the hierarchy.
			NewMode.transform.SetParent (ModeStaticClass.ModeClass.transform.parent);//设置模型父物体为ModeStaticClass的父物体，这样能保证模型产生和ModeStaticClass组件持有同级关系
			NewMode.SetActive (true);//开启模型与地台的显示
		}
		// Passing false keeps the loaded assets alive for the instances just created.
		ModeAB.Unload (false);//卸载AssetBundle但不销毁，因为只用于生成实例化模型而已。
	}
	/// <summary>
	/// 判断场景中是否已经存在此模型
	/// </summary>
	/// <returns><c>true</c>, if mode exists was ised, <c>false</c> otherwise.</returns>
	/// <param name="name">Name.</param>
	bool IsModeExists(string name){
		if (ModeStaticClass.ModeClass.GetGameObject (name)) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// 清楚产品实例化物体和缓存资源
	/// </summary>
	void ClearList(RectTransform List){
		// Same deferred-destroy plus detach pattern as in the paving list, so childCount is zero
		// right after.
		for (int i = 0; i < List.childCount; i++) {//遍历列表中已经实例化的对象
			Destroy (List.GetChild (i).gameObject);//从缓存中移除
		}
		List.DetachChildren ();//解绑列表父物体上所有的子物体
		Resources.UnloadUnusedAssets ();//卸载没使用的资源
	}
}
