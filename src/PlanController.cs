/*
 * Saves the current room design to a plan directory and restores it from one. A save hides the UI,
 * captures the screen after the frame has rendered, then writes paving.xml with the products each
 * surface uses and plan.xml with each House surface's texture and material settings, the
 * Pinhua-layer objects and the placed pinhua, encoding their textures to image files beside the
 * XML. A restore reads plan.xml in document order. It loads missing module bundles, reapplies
 * textures and shader values, rebuilds Pinhua-layer objects and replaces the single pinhua held by
 * PinhuaController. Both directions walk the children of ModeStaticClass.ModeClass's parent, and
 * texture names carry product titles after their last '@', which paving.xml and the product checks
 * depend on.
 */
using System.Data;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml;
using System.IO;
using System.Collections.Generic;

public class PlanController : MonoBehaviour
{

    /// <summary>
    /// Hidden at the start of SavePlan so it is left out of the screenshot.
    /// </summary>
    public GameObject WindowsUI;
    /// <summary>
    /// Shared instance, assigned in Awake by the first PlanController to wake; later instances
    /// leave it as it is.
    /// </summary>
    public static PlanController UserPlan;
    /// <summary>
    /// 是否自动加载方案
    /// </summary>
    public static bool IsLoadPlan = false;
    //方案名称
    public static string LoadPlanName = string.Empty;
    //加载方案时的模块唯一标识存储
    static Dictionary<string, int> HouseQNMaxIndex=null;
    static Dictionary<string, int> HouseQBMaxIndex=null;


    void Awake()
    {
        if (UserPlan == null)
        {
            UserPlan = this;
        }
    }


    void Start()
    {
        // A restore runs only when both static fields are set; LoadPlan clears them at its end, so
        // a later Start does not restore the same plan again.
        if (IsLoadPlan && LoadPlanName != string.Empty)
        {
            RestorePlan(LoadPlanName);
        }
    }

	public void CreatPlanXml(string Dirpath)
	{
		string PlanXmlPath = Dirpath + "/plan.xml";
		// paving.xml is written first into the same directory, and plan.xml only after every
		// texture file below has been written.
		CreatMaterialDetailed (Dirpath);

		//创建xml文档 
		string xmlString = @"<?xml version=""1.0"" encoding=""UTF-8""?>" +
			"<note>" +
			"<scenenumber>" + GlobeClass.OpenSceneName + "</scenenumber>" +
			"content" +
			"</note>";

		string contentText = string.Empty;

		// LoadPlan checks the second child of note for this element with content 4.0, so
		// scenenumber must stay first and this entry second; with the default XmlDocument settings
		// the leading newlines add no nodes, and plans with any other version value are refused.
		contentText += "\n" + @"<version content='4.0'/>";

		// Every surface and placed object is a sibling of ModeClass, so scanning its parent's
		// children covers the room; only children on the House and Pinhua layers are saved.
		Transform Parent = ModeStaticClass.ModeClass.transform.parent;
		for (int i = 0; i < Parent.childCount; i++) {
			GameObject go = Parent.GetChild (i).gameObject;
			if (go.layer == LayerMask.NameToLayer ("House")) {

				//模块数据
				Material mMaterial = go.GetComponent<MeshRenderer> ().material;
				// A main texture that is not a Texture2D becomes null here; the exception from
				// encoding it is caught below and the surface gets no entry.
				Texture2D mTexture2D = mMaterial.mainTexture as Texture2D;
				// Vector2.ToString("0.0000") writes "(x, y)" with four decimals, e.g. a tiling of
				// 2 by 3 becomes "(2.0000, 3.0000)", which LoadPlan passes to
				// GlobeClass.StringToVector2.
				Vector2 Tiling = new Vector2 (mMaterial.mainTextureScale.x, mMaterial.mainTextureScale.y);
				Vector2 Offset = new Vector2 (mMaterial.mainTextureOffset.x, mMaterial.mainTextureOffset.y);
				float Angle = mMaterial.GetFloat ("_Angle");
				float OpenZF = mMaterial.GetFloat ("_OpenZF");
				float OpenZFColor = mMaterial.GetFloat ("_OpenZFColor");

				Vector2 ZFTiling = mMaterial.GetTextureScale ("_ZhuanFeng");
				Vector2 ZFOffset = mMaterial.GetTextureOffset ("_ZhuanFeng");

				// -1 marks a surface with no entry in HaveZhuanFeng; LoadPlan applies a seam
				// texture and colour only when both saved indices differ from -1.
				int ZFIndex = -1;
				int ZFColorIndex = -1;
				if (ModeStaticClass.ModeClass.HaveZhuanFeng.Contains (go.name)) {
					ZFIndex = ((ZhuanFeng)ModeStaticClass.ModeClass.HaveZhuanFeng [go.name]).ZhuanFengIndex;
					ZFColorIndex = ((ZhuanFeng)ModeStaticClass.ModeClass.HaveZhuanFeng [go.name]).ColorIndex;
				}
				// Encoding needs a readable texture; any failure while encoding or writing is
				// logged, the surface is left out of plan.xml and the loop goes on with the next
				// child.
				try {
					byte[] bytes = mTexture2D.EncodeToJPG ();
					if (bytes.Length > 0) {
						// The image file is named after the object and the entry points to it
						// through texturename; productname keeps the texture's own name, which
						// carries the product titles and is put back on load.
						File.WriteAllBytes (Dirpath + "/" + go.name + ".jpg", bytes);
						contentText = contentText + "\n" +
											"<xml modename='" + go.name + "' type='zhuan' texturename='" + go.name + ".jpg'" +
											" productname='" + mTexture2D.name + "'" +
											" tiling='" + Tiling.ToString ("0.0000") + "' offset='" + Offset.ToString ("0.0000") + "'" +
											" angle='" + Angle.ToString () + "'" +
											" openzf='" + OpenZF.ToString () + "'" +
											" openzfcolor='" + OpenZFColor + "'" +
											" zftiling='" + ZFTiling.ToString ("0.0000") + "' zfoffset='" + ZFOffset.ToString ("0.0000") +
											"' zfindex='" + ZFIndex.ToString () + "' zfcolorindex='" + ZFColorIndex.ToString () + "'/>";
					}
				} catch (System.Exception e) {
					Debug.Log (e.Message);
				}

			} else if (go.layer == LayerMask.NameToLayer ("Pinhua")) {
				//拼花模块,目前不支持转缝
				Material ZhuanMaterial = go.transform.FindChild ("Zhuan").GetComponent<MeshRenderer> ().material;
				// Pinhua-layer objects keep their picture on a child named Zhuan and are rebuilt
				// from the ProductModeBase prefab, so only that child's texture, the object's
				// local transform and its DragMode settings are saved.
				Texture2D ZhuanTexture = ZhuanMaterial.mainTexture as Texture2D;
				Vector3 Position = go.transform.localPosition;
				Vector3 Rotation = go.transform.localRotation.eulerAngles;
				// Scale is stored here and restored into DragMode.DefaultScale, not onto the
				// transform.
				Vector3 Scale = go.transform.localScale;
				DragMode DM = go.GetComponent<DragMode> ();

				try {
					// The texture format picks the encoding: RGB24 goes to JPG, ARGB32 and RGBA32
					// to PNG so transparency survives, and any other format writes neither a file
					// nor an entry.
					if (ZhuanTexture.format == TextureFormat.RGB24) {
						byte[] bytes = ZhuanTexture.EncodeToJPG ();
						if (bytes.Length > 0) {
							File.WriteAllBytes (Dirpath + "/" + go.name + ".jpg", bytes);
							contentText = contentText + "\n" +
											  "<xml modename='" + go.name + "' type='housepinhua' texturename='" + go.name + ".jpg'" +
											  " productname='" + ZhuanTexture.name + "' position='" + Position.ToString ("0.0000") +
											  "' rotation='" + Rotation.ToString ("0.000") + "' scale='" + Scale.ToString ("0.000") +
											  "' iszhuanfeng='" + DM.IsZhuanFeng.ToString () + "' zfcolorindex='" + DM.ZFColorIndex.ToString () +
											  "' zfindex='" + DM.ZFIndex.ToString () +
								              "' angle='" + DM.Angle.ToString () + "' islockposition='" + DM.IsLockPosition.ToString () + "'/>";
						}
					} else if (ZhuanTexture.format == TextureFormat.ARGB32 || ZhuanTexture.format == TextureFormat.RGBA32) {
						byte[] bytes = ZhuanTexture.EncodeToPNG ();
						if (bytes.Length > 0) {
							File.WriteAllBytes (Dirpath + "/" + go.name + ".png", bytes);
							contentText = contentText + "\n" +
											   "<xml modename='" + go.name + "' type='housepinhua' texturename='" + go.name + ".png'" +
											   " productname='" + ZhuanTexture.name + "' position='" + Position.ToString ("0.0000") +
											   "' rotation='" + Rotation.ToString ("0.000") + "' scale='" + Scale.ToString ("0.000") +
											   "' iszhuanfeng='" + DM.IsZhuanFeng.ToString () + "' zfcolorindex='" + DM.ZFColorIndex.ToString () +
											   "' zfindex='" + DM.ZFIndex.ToString () +
											   "' angle='" + DM.Angle.ToString () + "'  islockposition='" + DM.IsLockPosition.ToString () + "'/>";
						}
					}

				} catch (System.Exception e) {
					// Failures for Pinhua-layer objects are logged the same way and leave only
					// that object out.
					Debug.Log (e.Message);
				}


			}

		}

		// The texture controller's Index is saved as its own entry and restored by the index case
		// of LoadPlan.
		contentText=contentText+"\n"+@"<xml type='index' value='" + TextureController.UserTexture.Index.ToString () + "'/>";

		//加载拼花实体
		if (PinhuaController.UserController.PinhuaMode != null) {
			// Only the one pinhua held by PinhuaController is saved; its object name picks the
			// layout: ph01, ph02, or any other name for a composite block.
			GameObject PinhuaModeInstance = PinhuaController.UserController.PinhuaMode;
			switch (PinhuaModeInstance.name) {
			case "ph01":
				//一破拼花
				PinhuaChildPosition phcp01 = PinhuaModeInstance.GetComponent<PinhuaChildPosition> ();
				string BaseTextureInfo01 = string.Empty;//贴图数据信息
				// Textures whose names contain Irregular or Default are not written and their
				// attributes are left out; LoadPlan checks each attribute for null, so that part
				// keeps whatever the instantiated asset already has.
				if (IsUseTextrue (phcp01.Zhuanjiao.name)) {
					File.WriteAllBytes (Dirpath + "/Zhuanjiao.jpg", phcp01.Zhuanjiao.EncodeToJPG ());
					BaseTextureInfo01 = BaseTextureInfo01 + " zhuanjiao='Zhuanjiao.jpg'" + " zjproductname='" + phcp01.Zhuanjiao.name + "'";
				}

				if (IsUseTextrue (phcp01.Bodaxian.name)) {
					File.WriteAllBytes (Dirpath + "/Bodaxian.jpg", phcp01.Bodaxian.EncodeToJPG ());
					BaseTextureInfo01 = BaseTextureInfo01 + " bodaxian='Bodaxian.jpg'" + " bdxproductname='" + phcp01.Bodaxian.name + "'";
				}

				if (IsUseTextrue (phcp01.Huapian.name)) {
					File.WriteAllBytes (Dirpath + "/Huapian.jpg", phcp01.Huapian.EncodeToJPG ());
					BaseTextureInfo01 = BaseTextureInfo01 + " huapian='Huapian.jpg'" + " hpproductname='" + phcp01.Huapian.name + "'";
				}

				float angle01 = phcp01.Angle;
				// Size is written as "w,h" and position and rotation as comma-separated components
				// using float's default ToString, which LoadPlan splits on commas, e.g. a size of
				// 1.2 by 0.8 becomes "1.2,0.8".
				Vector2 Size01 = new Vector2 (phcp01.w, phcp01.h);
				Vector3 Position01 = PinhuaModeInstance.transform.position;
				// Copying the three Euler components gives the same vector as eulerAngles; world
				// position and rotation are used here, not the local ones saved for Pinhua-layer
				// objects.
				Vector3 Rotation01 = new Vector3 (PinhuaModeInstance.transform.rotation.eulerAngles.x, PinhuaModeInstance.transform.rotation.eulerAngles.y, PinhuaModeInstance.transform.rotation.eulerAngles.z);
				contentText = contentText + "\n" + @"<xml modename='" + PinhuaModeInstance.name.ToString () + "' type='pinhua'" + " dazhuancut='" +
				PinhuaController.UserController.DaZhuanBoDaXian.ToString () + "' zhuanfengindex='" + phcp01.ZFIndex.ToString () + "' zhuanfengcolorindex='" +
								phcp01.ZFColorIndex.ToString () + "'" + BaseTextureInfo01 + " size='" + Size01.x.ToString () + "," + Size01.y.ToString () +
								"' position='" + Position01.x.ToString () + "," + Position01.y.ToString () + "," + Position01.z.ToString () + "'" +
				              " rotation='" + Rotation01.x.ToString () + "," + Rotation01.y.ToString () + "," + Rotation01.z.ToString () + "' angle='" + angle01.ToString ("0.000") + "'/>";

				break;
			case "ph02":
				//两破拼花
				Pinhua2ChildPosition phcp02 = PinhuaModeInstance.GetComponent<Pinhua2ChildPosition> ();
				string BaseTextureInfo02 = string.Empty;//贴图数据信息

				if (IsUseTextrue (phcp02.Zhuanjiao.name)) {
					File.WriteAllBytes (Dirpath + "/Zhuanjiao.jpg", phcp02.Zhuanjiao.EncodeToJPG ());
					// The double spaces inside these attribute strings are harmless, since XML
					// allows any whitespace between attributes.
					BaseTextureInfo02 = BaseTextureInfo02 + " zhuanjiao='Zhuanjiao.jpg'" + "  zjproductname='" + phcp02.Zhuanjiao.name + "'";
				}

				if (IsUseTextrue (phcp02.Bodaxian.name)) {
					File.WriteAllBytes (Dirpath + "/Bodaxian.jpg", phcp02.Bodaxian.EncodeToJPG ());
					BaseTextureInfo02 = BaseTextureInfo02 + " bodaxian='Bodaxian.jpg'" + "  bdxproductname='" + phcp02.Bodaxian.name + "'";
				}

				// The two-band layout adds a second band texture under bodaxian2 and
				// bdx2productname, which only the ph02 branch of LoadPlan reads.
				if (IsUseTextrue (phcp02.Bodaxian2.name)) {
					File.WriteAllBytes (Dirpath + "/Bodaxian2.jpg", phcp02.Bodaxian2.EncodeToJPG ());
					BaseTextureInfo02 = BaseTextureInfo02 + " bodaxian2='Bodaxian2.jpg'" + " bdx2productname='" + phcp02.Bodaxian2.name + "'";
				}

				if (IsUseTextrue (phcp02.Huapian.name)) {
					File.WriteAllBytes (Dirpath + "/Huapian.jpg", phcp02.Huapian.EncodeToJPG ());
					BaseTextureInfo02 = BaseTextureInfo02 + " huapian='Huapian.jpg'" + "  hpproductname='" + phcp02.Huapian.name + "'";
				}

				float angle02 = phcp02.Angle;
				Vector2 Size02 = new Vector2 (phcp02.w, phcp02.h);
				Vector3 Position02 = PinhuaModeInstance.transform.position;
				Vector3 Rotation02 = new Vector3 (PinhuaModeInstance.transform.rotation.eulerAngles.x, PinhuaModeInstance.transform.rotation.eulerAngles.y, PinhuaModeInstance.transform.rotation.eulerAngles.z);
				contentText = contentText + "\n" + @"<xml modename='" + PinhuaModeInstance.name.ToString () + "' type='pinhua'" + " dazhuancut='" +
				PinhuaController.UserController.DaZhuanBoDaXian.ToString () + "' zhuanfengindex='" + phcp02.ZFIndex.ToString () + "' zhuanfengcolorindex='" +
								phcp02.ZFColorIndex.ToString () + "'" + BaseTextureInfo02 + " size='" + Size02.x.ToString () + "," + Size02.y.ToString () +
								"' position='" + Position02.x.ToString () + "," + Position02.y.ToString () + "," + Position02.z.ToString () + "'" +
				              " rotation='" + Rotation02.x.ToString () + "," + Rotation02.y.ToString () + "," + Rotation02.z.ToString () + "' angle='" + angle02.ToString ("0.000") + "'/>";

				break;
			default:
				//组合拼花
				string BaseTextureInfo = string.Empty;//贴图数据信息
				// Each material with the Unlit/Texture shader and a used texture is saved as
				// texture-i with productnamei, keyed by its material index; e.g. material 2 gives
				// texture-2='texture-2.jpg' and productname2, so the bundle's material order must
				// be the same when LoadPlan reads it back.
				for (int i = 0; i < PinhuaModeInstance.GetComponent<MeshRenderer> ().materials.Length; i++) {
				
					if (PinhuaModeInstance.GetComponent<MeshRenderer> ().materials [i].shader.name == "Unlit/Texture" && IsUseTextrue (PinhuaModeInstance.GetComponent<MeshRenderer> ().materials [i].mainTexture.name)) {
						// The texture passes through GlobeClass.ApplyTextureByTexture before
						// encoding, unlike the ph01 and ph02 parts, which are encoded directly.
						File.WriteAllBytes (Dirpath + "/texture-" + i.ToString () + ".jpg", GlobeClass.ApplyTextureByTexture (PinhuaModeInstance.GetComponent<MeshRenderer> ().materials [i].mainTexture as Texture2D).EncodeToJPG ());
						BaseTextureInfo = BaseTextureInfo + " texture-" + i.ToString () + "='texture-" + i.ToString () +
							".jpg' productname" + i.ToString () + "='" + PinhuaModeInstance.GetComponent<MeshRenderer> ().materials [i].mainTexture.name + "'";
					}

				}
			
				// Composite blocks store one Diameter as size instead of a width and height.
				float Diameter = PinhuaModeInstance.GetComponent<PinhuaMonomer> ().Diameter;
				Vector3 Position = PinhuaModeInstance.transform.position;
				Vector3 Rotation = new Vector3 (PinhuaModeInstance.transform.rotation.eulerAngles.x, PinhuaModeInstance.transform.rotation.eulerAngles.y, PinhuaModeInstance.transform.rotation.eulerAngles.z);
				contentText = contentText + "\n" + @"<xml modename='" + PinhuaModeInstance.name.ToString () + "' type='pinhua'" + BaseTextureInfo + " size='" + Diameter.ToString () + "' position='" + Position.x.ToString () + "," + Position.y.ToString () + "," + Position.z.ToString () + "'" +
				              " rotation='" + Rotation.x.ToString () + "," + Rotation.y.ToString () + "," + Rotation.z.ToString () + "'/>";

				break;
				
			}
		}

		// The placeholder word in the template is replaced by all collected entries, so each entry
		// becomes a child of note after scenenumber.
		xmlString = xmlString.Replace ("content", contentText);
		// WriteAllText overwrites any plan.xml already in the directory.
		File.WriteAllText(PlanXmlPath, xmlString);
	}

	/// <summary>
	/// 用于记录根据方案创造新订单，访问模块编号的xml文档
	/// </summary>
	/// <param name="DirPath">Dir path.</param>
	private	void CreatMaterialDetailed(string DirPath)
	{
		// paving.xml lists, for each surface with a BJQType and a texture, one product and its
		// PavingAttributes, plus one entry for the pinhua; it reads the names set on the textures,
		// so product titles must sit in their last '@' part.
		string xmlString=@"<?xml version=""1.0"" encoding=""UTF-8""?>"+ 
			"<note>"+
			"content"+
			"</note>";
		
		string contentText = string.Empty;

		Transform Parent = ModeStaticClass.ModeClass.transform.parent;
		for (int i = 0; i < Parent.childCount; i++) {
			GameObject go = Parent.GetChild (i).gameObject;
			BJQType type = go.GetComponent<BJQType> ();
				// A surface that was never paved has no texture and no products to record.
				if (type!=null && go.GetComponent<MeshRenderer>().material.mainTexture != null) {
					
				// ProductNodes is walked in its own order, so productnumber is the earliest
				// matching catalogue entry rather than the first product in the name; a surface
				// whose products match no node gets no entry at all.
				foreach (XmlNode node in GlobeClass.ProductNodes)
					{
						// Products are matched by their catalogue title against the surface's
						// texture products, and only the first match is recorded.
						if(System.Array.IndexOf (TextureProducts (go.GetComponent<MeshRenderer>().material.mainTexture.name), node.Attributes["title"].Value) >= 0)//第一条
				        {
							// With IsPSB the scene number comes from the object's name before the
							// first '_', upper-cased, e.g. "a12_floor" gives "A12"; otherwise the
							// open scene's name is used.
							if (ModeStaticClass.ModeClass.IsPSB) {
							contentText = contentText + "<xml  scenenumber='" + go.name.Split('_') [0].ToUpper () + "'" +
								" modetype='" + go.GetComponent<BJQType> ().Type + "'" + 
								" productnumber='" + node.Attributes["title"].Value + "'" + PavingAttributes (go.name, go.GetComponent<MeshRenderer> ().material.mainTexture.name) + "/>";
							} else {
							contentText = contentText + "<xml  scenenumber='" + GlobeClass.OpenSceneName + "'" +
							" modetype='" + go.GetComponent<BJQType> ().Type + "'" + 
							" productnumber='" + node.Attributes["title"].Value + "'" + PavingAttributes (go.name, go.GetComponent<MeshRenderer> ().material.mainTexture.name) + "/>";
							}

								break;
						}
				   }
			}
		}
		//拼花：拼花@拼花名@各部件的产品
		if (PinhuaController.UserController.PinhuaMode != null) {
			// The pinhua entry gathers products from every renderer under it, inactive ones and
			// its own renderer included, prefixing each material's list with '$', e.g. textures
			// "P@N@a$b" and "c" give "$a$b$c"; the three-part name built below makes
			// PavingAttributes fill pavingname with the fixed prefix and pavingnum with the
			// pinhua's name.
			GameObject Pinhua = PinhuaController.UserController.PinhuaMode;
			string Pieces = string.Empty;
			foreach (MeshRenderer Piece in Pinhua.GetComponentsInChildren<MeshRenderer> (true))
				foreach (Material PieceMaterial in Piece.materials)
					if (PieceMaterial.mainTexture != null)
						Pieces += "$" + string.Join ("$", TextureProducts (PieceMaterial.mainTexture.name));
			// modetype and productnumber stay empty for the pinhua; its products appear only as
			// cids in productnames.
			contentText = contentText + "<xml  scenenumber='" + GlobeClass.OpenSceneName + "' modetype='' productnumber=''" + PavingAttributes (Pinhua.name, "拼花@" + Pinhua.name + "@" + Pieces) + "/>";
		}
		xmlString = xmlString.Replace ("content", contentText);
		File.WriteAllText(DirPath+"/paving.xml", xmlString);

	}

	/// <summary>
	/// The products of a texture: a paving texture is named paving@pattern@products joined by '$',
	/// a product's own texture by its title.
	/// </summary>
	static string[] TextureProducts(string TextureName)
	{
		// Only the last '@' part counts, e.g. "Paving@P01@A$B" gives A and B, while a plain title
		// "A" gives just A.
		string[] nameParts = TextureName.Split ('@');
		return nameParts [nameParts.Length - 1].Split ('$');
	}

	/// <summary>
	/// What the paving lists read from paving.xml: the object, the paving name and pattern, and the
	/// cids of its products joined by '$'.
	/// </summary>
	static string PavingAttributes(string ObjectName, string TextureName)
	{
		// pavingname and pavingnum are filled only when the name has at least three '@' parts;
		// otherwise both are written empty.
		string[] nameParts = TextureName.Split ('@');
		string[] products = TextureProducts (TextureName);
		List<string> cids = new List<string> ();
		// cids follow the order of ProductNodes, not of the name, and a title listed twice in
		// ProductNodes adds its cid twice; e.g. products "B$A" with nodes A (cid 7) then B (cid 9)
		// give productnames='7$9'.
		foreach (XmlNode node in GlobeClass.ProductNodes) {
			if (System.Array.IndexOf (products, node.Attributes ["title"].Value) >= 0)
				cids.Add (node.Attributes ["cid"].Value);
		}
		return " objectname='" + ObjectName + "' pavingname='" + (nameParts.Length > 2 ? nameParts [0] : string.Empty) + "' pavingnum='" + (nameParts.Length > 2 ? nameParts [1] : string.Empty) + "' productnames='" + string.Join ("$", cids.ToArray ()) + "'";
	}

	/// <summary>
	/// Determines whether the texture with this name should be saved.
	/// </summary>
	/// <returns><c>true</c>, if the texture is used, <c>false</c> otherwise.</returns>
	/// <param name="name">Name.</param>
	bool IsUseTextrue(string name){
        // Contains is case-sensitive and matches anywhere in the name, so any name containing
        // either word is skipped.
        if (name.Contains("Irregular") || name.Contains("Default"))
        {
            return false;
        }
        else {
            return true;
        }
		
	}

    bool IsNotDefaultTextrue(string name) {
        // Same test as IsUseTextrue, but an empty name is rejected too, so an empty slot in a '$'
        // list does not count as a product.
        if (name.Contains("Irregular") || name.Contains("Default")||name==string.Empty)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

	/// <summary>
	/// Determines whether this instance is use product.
	/// </summary>
	/// <returns><c>true</c> if this instance is use product; otherwise, <c>false</c>.</returns>
	bool IsUseProduct(){
		// Returns true at the first surface or pinhua part that uses a real product, and false
		// only after every check has failed.
		bool result=false;
		Transform Parent = ModeStaticClass.ModeClass.transform.parent;
		for (int i = 0; i < Parent.childCount; i++) {
			GameObject go = Parent.GetChild (i).gameObject;
			if (go.layer == LayerMask.NameToLayer ("House")) {
				// House surfaces are expected to have a main texture, and names starting with one
				// of the five listed prefixes must have a third '@' part, whose '$' list is
				// scanned.
				string textureName = go.GetComponent<MeshRenderer> ().material.mainTexture.name;
				string[] nameParts = textureName.Split ('@');
				// A surface whose first part matches none of these prefixes adds nothing, whatever
				// products its texture names.
				if (nameParts [0] == "不规则铺贴" || nameParts [0] == "组合铺贴" || nameParts [0] == "常规铺贴" || nameParts [0] == "背景墙" || nameParts [0] == "腰线") {

					for (int n = 0; n < nameParts [2].Split ('$').Length; n++) {
                        if (IsNotDefaultTextrue (nameParts [2].Split ('$') [n])) {
							result = true;
							return result; 
						}
					}
				}
				//模块贴图
			}else if(go.layer==LayerMask.NameToLayer("Pinhua")){
					// Any Pinhua-layer child counts as a used product without its texture being
					// looked at.
					result = true;
					return result; 
			}

		}

			if (PinhuaController.UserController.PinhuaMode!=null) {
				GameObject PinhuaInstance = PinhuaController.UserController.PinhuaMode;
				// The pinhua's PinhuaTypeObject type, not its name as in CreatPlanXml, chooses
				// which parts are checked.
				switch (PinhuaInstance.GetComponent<PinhuaTypeObject> ().Type) {
				case PinhuaType.oneBodaxian:
					
                    //角花
                    if (PinhuaInstance.GetComponent<PinhuaChildPosition>().Zhuanjiao.name.Contains("组合铺贴")) {
                        // A part whose texture name contains the second listed prefix is a
                        // combination and each product in its third '@' part is tested; any other
                        // name is tested whole.
                        string[] zhuanjiao = PinhuaInstance.GetComponent<PinhuaChildPosition>().Zhuanjiao.name.Split('@')[2].Split('$');
						for (int i = 0; i < zhuanjiao.Length; i++) {
                            if (IsNotDefaultTextrue(zhuanjiao[i])) {
								result = true;
								return result; 
							}
						}

					} else {
                        if (IsNotDefaultTextrue(PinhuaInstance.GetComponent<PinhuaChildPosition>().Zhuanjiao.name)) {
							result = true;
							return result; 
						}
					}

					//波打线
                    if (PinhuaInstance.GetComponent<PinhuaChildPosition>().Bodaxian.name.Contains("组合铺贴")) {
                        string[] bodaxian = PinhuaInstance.GetComponent<PinhuaChildPosition>().Bodaxian.name.Split('@')[2].Split('$');
						for (int i = 0; i < bodaxian.Length; i++) {
                            if (IsNotDefaultTextrue(bodaxian[i])) {
								result = true;
								return result; 
							}
						}

					} else {
                        if (IsNotDefaultTextrue(PinhuaInstance.GetComponent<PinhuaChildPosition>().Bodaxian.name)) {
							result = true;
							return result; 
						}
					}

					//花瓣角花
                    if (PinhuaInstance.GetComponent<PinhuaChildPosition>().Huapian.name.Contains("组合铺贴")) {
                        string[] huapian = PinhuaInstance.GetComponent<PinhuaChildPosition>().Huapian.name.Split('@')[2].Split('$');
						for (int i = 0; i < huapian.Length; i++) {
                            if (IsNotDefaultTextrue (huapian[i])) {
								result = true;
								return result; 
							}
						}
						
					} else {
                        if (IsNotDefaultTextrue (PinhuaInstance.GetComponent<PinhuaChildPosition> ().Huapian.name)) {
							result = true;
							return result; 
						}
					}
					break;
				case PinhuaType.twoBodaxian:


                    // Same checks as the one-band layout, read from Pinhua2ChildPosition and with
                    // Bodaxian2 added.
                    if (PinhuaInstance.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name.Contains("组合铺贴")) {

                        string[] zhuanjiao = PinhuaInstance.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name.Split('@')[2].Split('$');
						for (int i = 0; i < zhuanjiao.Length; i++) {
                            if (IsNotDefaultTextrue (zhuanjiao[i])) {
								result = true;
								return result; 
							}
						}

					} else {
                        if (IsNotDefaultTextrue (PinhuaInstance.GetComponent<Pinhua2ChildPosition> ().Zhuanjiao.name)) {
							result = true;
							return result; 
						}
					}


                    if (PinhuaInstance.GetComponent<Pinhua2ChildPosition>().Bodaxian.name.Contains("组合铺贴")) {

                        string[] bodaxian = PinhuaInstance.GetComponent<Pinhua2ChildPosition>().Bodaxian.name.Split('@')[2].Split('$');
						for (int i = 0; i < bodaxian.Length; i++) {
                            if (IsNotDefaultTextrue (bodaxian[i])) {
								result = true;
								return result; 
							}
						}

					} else {
                        if (IsNotDefaultTextrue (PinhuaInstance.GetComponent<Pinhua2ChildPosition> ().Bodaxian.name)) {
							result = true;
							return result; 
						}
					}


                    if (PinhuaInstance.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name.Contains("组合铺贴")) {

                        string[] bodaxian2 = PinhuaInstance.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name.Split('@')[2].Split('$');
						for (int i = 0; i < bodaxian2.Length; i++) {
                            if (IsNotDefaultTextrue (bodaxian2[i])) {
								result = true;
								return result; 
							}
						}

					} else {
                        if (IsNotDefaultTextrue (PinhuaInstance.GetComponent<Pinhua2ChildPosition> ().Bodaxian2.name)) {
							result = true;
							return result; 
						}
					}


                    if (PinhuaInstance.GetComponent<Pinhua2ChildPosition>().Huapian.name.Contains("组合铺贴")) {

                        string[] huapian = PinhuaInstance.GetComponent<Pinhua2ChildPosition>().Huapian.name.Split('@')[2].Split('$');
						for (int i = 0; i < huapian.Length; i++) {
                            if (IsNotDefaultTextrue (huapian[i])) {
								result = true;
								return result; 
							}
						}

					} else {
                        if (IsNotDefaultTextrue (PinhuaInstance.GetComponent<Pinhua2ChildPosition> ().Huapian.name)) {
							result = true;
							return result; 
						}
					}
					break;
				case PinhuaType.monomer:

					// Only Unlit/Texture materials are tested, the same filter CreatPlanXml uses
					// for composite blocks, and each of them is expected to have a main texture.
					for (int i = 0; i < PinhuaInstance.GetComponent<MeshRenderer> ().materials.Length; i++) {
						if (PinhuaInstance.GetComponent<MeshRenderer> ().materials [i].shader.name == "Unlit/Texture") {
                            if (PinhuaInstance.GetComponent<MeshRenderer>().materials[i].mainTexture.name.Contains("组合铺贴")) {
                                string[] mainTexture=PinhuaInstance.GetComponent<MeshRenderer>().materials[i].mainTexture.name.Split('@')[2].Split('$');
								for (int k = 0; k < mainTexture.Length; k++) {
                                    if (IsNotDefaultTextrue (mainTexture[k])) {
										result = true;
										return result; 
									}
								}
							} else {
                                if (IsNotDefaultTextrue (PinhuaInstance.GetComponent<MeshRenderer>().materials[i].mainTexture.name)) {
									result = true;
									return result; 
								}
							}
						}
					}

					break;
				}
			}

		return result;
	}

	/// <summary>
	/// Saves the plan click.
	/// </summary>
	public void SavePlan_Click()
	{
		// Saving runs as a coroutine because the screenshot has to wait for the end of the frame.
		StartCoroutine (SavePlan ());
	}

	IEnumerator SavePlan()
	{
		WindowsUI.SetActive (false);

		// The location marker's visibility is remembered so it is shown again after the capture
		// only if it was visible before.
		bool LocationShow = false;
		if (ModeStaticClass.ModeClass.LocationObject != null) {
			LocationShow = ModeStaticClass.ModeClass.LocationObject.activeSelf;
		}

		if (LocationShow) {
			ModeStaticClass.ModeClass.LocationObject.SetActive (false);//拍照隐藏定位标记
		}
		// Reading the screen gives a complete image only after rendering has finished, and the UI
		// and marker changes above must be drawn first, so the capture waits for the end of the
		// frame.
		yield return new WaitForEndOfFrame ();

		// The directory name is the scene name plus an MD5 of the current time's text, so saves
		// whose time text matches get the same name; an existing directory is then deleted with
		// its contents and made again.
		System.DateTime time = System.DateTime.Now;
        //方案目录名称
        string PlanName = GlobeClass.OpenSceneName + GlobeClass.MD5Encrypt(time.ToString());
        string Dirpath = GlobeClass.GetUserPlan_Path() + "/" + PlanName;
        if (Directory.Exists(Dirpath))
        {
            Directory.Delete(Dirpath,true);
        }
        Directory.CreateDirectory(Dirpath);

		//截图
		int Texturewidth = Screen.width;
		int Textureheight = Screen.height;
		// The capture is RGB24, covers the whole screen and is stored as SceneImage.jpg at quality
		// 90.
		Texture2D Screenshot = new Texture2D (Texturewidth, Textureheight, TextureFormat.RGB24, false);
		Screenshot.ReadPixels (new Rect (0, 0, Texturewidth, Textureheight), 0, 0, false);
		File.WriteAllBytes (Dirpath + "/SceneImage.jpg", Screenshot.EncodeToJPG (90));

		if (LocationShow) {
			ModeStaticClass.ModeClass.LocationObject.SetActive (true);
		}
			
        // The XML and texture files are written before the database row is inserted and before
        // OrderController gets the same plan name and directory.
        CreatPlanXml(Dirpath);
        //插入数据库
        UserDataHelper.InsertPlan(PlanName, GlobeClass.OpenSceneName, time.ToString("yyyy-MM-dd HH:mm"));
		OrderController.Init.SetOrderInformation (PlanName, Dirpath);
    }

	/// <summary>
	/// Clears the list.
	/// </summary>
	/// <param name="List">List.</param>
	void ClearList(RectTransform List)
	{
		// Destroy takes effect at the end of the frame, so childCount stays constant during the
		// loop; DetachChildren then unparents the children at once so the list reads as empty in
		// this frame.
		for (int i = 0; i < List.childCount; i++)
		{
			Destroy(List.GetChild(i).gameObject);
		}
		List.DetachChildren();
		Resources.UnloadUnusedAssets();
	}

    /// <summary>
    /// 恢复方案
    /// </summary>
    /// <param name="PlanName">方案名称</param>
    public void RestorePlan(string PlanName)
    {
        // Plans live under the user plan path in a directory named as in SavePlan; the load itself
        // runs as a coroutine.
        string Dirpath = GlobeClass.GetUserPlan_Path() + "/" + PlanName;
        StartCoroutine(LoadPlan(Dirpath));
    }

	/// <summary>
	/// Loads the mode.
	/// </summary>
	/// <returns>The mode.</returns>
	/// <param name="ModeName">Mode name.</param>
	/// <param name="FilePath">File path.</param>
	/// <param name="Texture">Texture.</param>
	IEnumerator LoadMode(string ModeName,string FilePath,Texture2D Texture)
	{
		// The module bundle is loaded from the given file and the asset whose name is the
		// lower-cased module name is instantiated.
		AssetBundleCreateRequest ABWWW = AssetBundle.LoadFromFileAsync(FilePath);
		yield return ABWWW;
		AssetBundle ModeAB=ABWWW.assetBundle;
		GameObject NewMode = Instantiate (ModeAB.LoadAsset (ModeName.ToLower ())) as GameObject;
		BJQType NewModeType = NewMode.GetComponent<BJQType> ();
		// Existing objects of the same BJQType, and of that type plus QB, are replaced by the new
		// module.
		GameObject OldMode = ModeStaticClass.ModeClass.GetGameObjectByBJQType (NewModeType.Type.ToString ());
		GameObject OldModeQB = ModeStaticClass.ModeClass.GetGameObjectByBJQType (NewModeType.Type.ToString () + "QB");
		if (NewModeType.Image != null) {
			ModeStaticClass.ModeClass.SetBJQTypeImage (NewModeType.Image, NewModeType.Type.ToString ());
		}
		NewMode.name = ModeName;
		// The new module joins ModeClass's siblings, so saving and lookups by name find it.
		NewMode.transform.SetParent (ModeStaticClass.ModeClass.transform.parent);
		NewMode.SetActive (true);
		// The texture is applied only when an older module of this type existed; LoadPlan sets the
		// texture again after this returns in any case.
		if (OldMode != null) {
			NewMode.GetComponent<MeshRenderer> ().material.mainTexture = Texture;
			Destroy (OldMode);
		}
		if (OldModeQB != null)
		{
			Destroy(OldModeQB);
		}
		// Unload(false) frees the bundle but keeps the instantiated module and the assets it uses.
		ModeAB.Unload (false);
	}

    /// <summary>
    /// Loads the plan.
    /// </summary>
    /// <returns>The plan.</returns>
    /// <param name="dirpath">Plan directory path.</param>
    IEnumerator LoadPlan(string dirpath)
    {
       
        // The waiting box stays open until every entry is processed or the load is refused; each
        // branch below closes it.
        UguiWaitingBox.Show("加载中...");
        // plan.xml is read through WWW with a file URL after the path goes through
        // GlobeClass.EscapeURL.
        WWW LoadXml = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/plan.xml"));
        yield return LoadXml;
        if (string.IsNullOrEmpty(LoadXml.error))
        {
            XmlDocument XDT = new XmlDocument();
            XDT.LoadXml(LoadXml.text);
            XmlNodeList pavnodes = XDT.SelectSingleNode("note").ChildNodes; //获得该节点的所有子节点  
			// Child 0 is scenenumber and child 1 must be the version 4.0 entry written by
			// CreatPlanXml; any other file is refused with a message.
			if (pavnodes[1].Name == "version" && pavnodes [1].Attributes ["content"].Value == "4.0") {
				// ZFScaleList is emptied before any entry is applied.
				TextureController.UserTexture.ZFScaleList.Clear ();
				
				// Objects whose names contain Product are destroyed first; Destroy waits until the
				// end of the frame, so the indices stay valid during the loop.
				for (int i = 0; i < ModeStaticClass.ModeClass.transform.parent.childCount; i++) {
					if (ModeStaticClass.ModeClass.transform.parent.GetChild (i).name.Contains ("Product")) {
						Destroy (ModeStaticClass.ModeClass.transform.parent.GetChild (i).gameObject);
					}
				}
				// Entries run in file order and each file load yields, so the restore spreads over
				// several frames.
				foreach (XmlNode node in pavnodes)//遍历所有子节点  
				{
					if (node.Name == "xml") {
						switch (node.Attributes ["type"].Value) {
						case"zhuan":
							//加载模型

							using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + node.Attributes ["texturename"].Value))) {
								yield return LoadTexture;
								if (string.IsNullOrEmpty (LoadTexture.error)) {
									// The bundle file name comes from the module name: when the
									// part after the first '_' is not HQB, every QB is removed,
									// e.g. "S1_WQB" gives "s1_w", while "S1_HQB" stays "s1_hqb".
									string FileName=node.Attributes["modename"].Value;
									if(FileName.Split('_').Length>1){

                                        if (FileName.Split('_')[1] != "HQB")
                                        {
											FileName=FileName.Replace("QB",string.Empty);
                                        }
                                        string FilePath = GlobeClass.GetProduct_Path() + "/" + FileName.ToLower();
                                        // A bundle is loaded only when its file exists and no
                                        // object with the saved name is in the scene yet, and the
                                        // coroutine waits for LoadMode to finish before the
                                        // texture is applied.
                                        if (File.Exists(FilePath) && ModeStaticClass.ModeClass.GetGameObject(node.Attributes["modename"].Value) == null)
                                        {
											yield return StartCoroutine(LoadMode(node.Attributes ["modename"].Value, FilePath, LoadTexture.texture));
                                        }
                                    }

									// The saved product name is put back on the texture because
									// paving.xml and IsUseProduct read products from texture
									// names.
									Material zhuan = ModeStaticClass.ModeClass.GetGameObject (node.Attributes ["modename"].Value).GetComponent<MeshRenderer> ().material;
									zhuan.mainTexture = GlobeClass.ApplyTextureOfMips (LoadTexture.texture);
									zhuan.mainTexture.name = node.Attributes ["productname"].Value;
									Vector2 tiling = GlobeClass.StringToVector2 (node.Attributes ["tiling"].Value);
									Vector2 offset =GlobeClass.StringToVector2 (node.Attributes ["offset"].Value);

									float angle = float.Parse (node.Attributes ["angle"].Value);
									float openzf = float.Parse (node.Attributes ["openzf"].Value);
									float openzfcolor = float.Parse (node.Attributes ["openzfcolor"].Value);

									Vector2 zftiling=GlobeClass.StringToVector2 (node.Attributes ["zftiling"].Value);
									Vector2 zfoffset=GlobeClass.StringToVector2 (node.Attributes ["zfoffset"].Value);
									int zfindex = int.Parse (node.Attributes ["zfindex"].Value);
									int zfcolorindex = int.Parse (node.Attributes ["zfcolorindex"].Value);


									// Tiling, offset and the shader floats come back from the
									// strings and numbers CreatPlanXml wrote for this surface.
									zhuan.mainTextureOffset = offset;
									zhuan.mainTextureScale = tiling;

									zhuan.SetFloat ("_Angle", angle);
									zhuan.SetFloat ("_OpenZF", openzf);
									zhuan.SetFloat ("_OpenZFColor", openzfcolor);
									//转缝放在最后设置
									zhuan.SetTextureScale ("_ZhuanFeng",zftiling);
									zhuan.SetTextureOffset ("_ZhuanFeng",zfoffset);

									// Both indices must be set to pick the seam texture and colour
									// from RejectController's lists; the -1 saved for a surface
									// without seams skips this.
									if (zfindex != -1 && zfcolorindex != -1) {
										zhuan.SetTexture ("_ZhuanFeng", RejectController.Init.ZhuanfengList [zfindex]);
										zhuan.SetColor ("_ZFColor", RejectController.Init.ZhuanfengColor [zfcolorindex]);
									}

									// A surface with _OpenZF at 1 is registered in HaveZhuanFeng
									// again, which CreatPlanXml reads for the indices on the next
									// save.
									if (openzf == 1.0f) {
										ModeStaticClass.ModeClass.HaveZhuanFeng [node.Attributes ["modename"].Value] = new ZhuanFeng (zfindex, zfcolorindex);
									}

								} else {
									UguiMessageBox.Show ("提示",  LoadTexture.error,UguiMessageButtonStyle.Ok);
								}
							}


							//加载模型结束
							break;
						case "housepinhua":
							//加载模块拼花,目前不支持转缝
							using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + node.Attributes ["texturename"].Value))) {
								yield return LoadTexture;
								// A texture that fails to load leaves this object out without a
								// message, unlike the zhuan case.
								if (string.IsNullOrEmpty (LoadTexture.error)) {

									// Pinhua-layer objects are rebuilt from the ProductModeBase
									// prefab and take the saved name.
									GameObject go = Instantiate (Resources.Load ("Prefabs/ProductModeBase")) as GameObject;
									go.name = node.Attributes ["modename"].Value;


									int zfindex = int.Parse (node.Attributes ["zfindex"].Value);
									int zfcolorindex = int.Parse (node.Attributes ["zfcolorindex"].Value);
									Material ZhuanMaterial = go.transform.FindChild ("Zhuan").GetComponent<MeshRenderer> ().material;
									// This texture is used as loaded, without
									// GlobeClass.ApplyTextureOfMips.
									ZhuanMaterial.mainTexture = LoadTexture.texture;
									ZhuanMaterial.mainTexture.name = node.Attributes ["productname"].Value;
										
									DragMode DM=go.GetComponent<DragMode>();
									// DragMode is marked as loaded from a plan and given the saved
									// seam settings.
									DM.IsLoadPlan = true;
									DM.ZFIndex = zfindex;
									DM.ZFColorIndex = zfcolorindex;
									DM.IsZhuanFeng = bool.Parse (node.Attributes ["iszhuanfeng"].Value);

									go.transform.SetParent (ModeStaticClass.ModeClass.transform.parent);
									go.transform.localPosition =GlobeClass.StringToVector3 ( node.Attributes ["position"].Value);
									go.transform.localRotation = Quaternion.Euler (GlobeClass.StringToVector3 (node.Attributes ["rotation"].Value));
									// Scale goes into DragMode.DefaultScale, not onto the
									// transform directly.
									DM.DefaultScale = GlobeClass.StringToVector3 (node.Attributes ["scale"].Value);
									// angle and islockposition may be absent from a file; they
									// then default to 0 and false.
									DM.Angle = node.Attributes ["angle"] == null ? 0 : float.Parse (node.Attributes ["angle"].Value);
									DM.IsLockPosition = node.Attributes ["islockposition"] == null ? false : bool.Parse (node.Attributes ["islockposition"].Value);
									//加载模块拼花结束

								}
							}

							break;
						// Restores the texture controller's Index saved after the surfaces.
						case"index":
							TextureController.UserTexture.Index =int.Parse ( node.Attributes ["value"].Value);
							break;
						case "pinhua":

							// modename picks the pinhua kind using the same names CreatPlanXml
							// switches on; each branch loads its bundle from the asset bundle
							// path.
							if (node.Attributes ["modename"].Value == "ph01") {
								//一破拼花

								using (WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() + "/ph01"))) {
									yield return LoadAsset;
									if (string.IsNullOrEmpty (LoadAsset.error)) {
										GameObject pinhua = Instantiate (LoadAsset.assetBundle.LoadAsset ("ph01")) as GameObject;
										// The instance stays inactive while its textures and
										// settings are filled in and is activated just before
										// Initialize.
										pinhua.SetActive (false);
										LoadAsset.assetBundle.Unload (false);
										pinhua.name = "ph01";
										// Only one pinhua exists at a time: a previous one is
										// destroyed and replaced by this instance.
										if (PinhuaController.UserController.PinhuaMode == null) {
											PinhuaController.UserController.PinhuaMode = pinhua;
										} else {
											Destroy (PinhuaController.UserController.PinhuaMode);
											PinhuaController.UserController.PinhuaMode = pinhua;
										}

										//加载贴图	
										if (node.Attributes ["zhuanjiao"] != null) {
											// Each part texture is optional; an attribute left out
											// because its texture was Irregular or Default keeps
											// the asset's own texture, and a failed load is
											// skipped without a message.
											using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + node.Attributes ["zhuanjiao"].Value))) {
												yield return LoadTexture;
												if (string.IsNullOrEmpty (LoadTexture.error)) {
													pinhua.GetComponent<PinhuaChildPosition> ().Zhuanjiao = GlobeClass.ApplyTextureOfMips (LoadTexture.texture);
													pinhua.GetComponent<PinhuaChildPosition> ().Zhuanjiao.name = node.Attributes ["zjproductname"].Value;
												}
											}
										}

										if (node.Attributes ["bodaxian"] != null) {
											using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + node.Attributes ["bodaxian"].Value))) {
												yield return LoadTexture;
												if (string.IsNullOrEmpty (LoadTexture.error)) {
													pinhua.GetComponent<PinhuaChildPosition> ().Bodaxian = GlobeClass.ApplyTextureOfMips (LoadTexture.texture);
													pinhua.GetComponent<PinhuaChildPosition> ().Bodaxian.name = node.Attributes ["bdxproductname"].Value;
												}
											}
										}

										if (node.Attributes ["huapian"] != null) {
											using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + node.Attributes ["huapian"].Value))) {
												yield return LoadTexture;
												if (string.IsNullOrEmpty (LoadTexture.error)) {
													pinhua.GetComponent<PinhuaChildPosition> ().Huapian = GlobeClass.ApplyTextureOfMips (LoadTexture.texture);
													pinhua.GetComponent<PinhuaChildPosition> ().Huapian.name = node.Attributes ["hpproductname"].Value;
												}
											}
										}
										//贴图结束

										PinhuaController.UserController.DaZhuanBoDaXian = bool.Parse (node.Attributes ["dazhuancut"].Value);
										// Position, rotation and size are split on commas as
										// CreatPlanXml wrote them, e.g. "1.2,0.8" gives w 1.2 and
										// h 0.8.
										string[] positionText = node.Attributes ["position"].Value.Split (',');
										Vector3 position = new Vector3 (float.Parse (positionText [0]), float.Parse (positionText [1]), float.Parse (positionText [2]));

										string[] rotationText = node.Attributes ["rotation"].Value.Split (',');
										Vector3 rotation = new Vector3 (float.Parse (rotationText [0]), float.Parse (rotationText [1]), float.Parse (rotationText [2]));

										string[] sizeText = node.Attributes ["size"].Value.Split (',');
										Vector2 size = new Vector2 (float.Parse (sizeText [0]), float.Parse (sizeText [1]));

										pinhua.transform.position =position;
										pinhua.GetComponent<PinhuaChildPosition> ().Angle = float.Parse (node.Attributes ["angle"].Value);
										pinhua.transform.rotation = Quaternion.Euler (rotation);
										pinhua.GetComponent<PinhuaChildPosition> ().w = size.x;
										pinhua.GetComponent<PinhuaChildPosition> ().h = size.y;

										pinhua.GetComponent<PinhuaChildPosition> ().ZFIndex = int.Parse (node.Attributes ["zhuanfengindex"].Value);
										pinhua.GetComponent<PinhuaChildPosition> ().ZFColorIndex = int.Parse (node.Attributes ["zhuanfengcolorindex"].Value);

										// The Y scale is set to 0.001, flattening the block,
										// before it is activated and initialized.
										pinhua.transform.localScale = new Vector3 (pinhua.transform.localScale.x, 0.001f, pinhua.transform.localScale.z);
										pinhua.SetActive (true);
										//加载状态初始化计算等
										pinhua.GetComponent<PinhuaChildPosition> ().Initialize ();

									} else {
										UguiMessageBox.Show ("提示", "加载拼花模型失败，文件不存在");
									}
								}
							} else if (node.Attributes ["modename"].Value == "ph02") {
								//两破拼花

								using (WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() + "/ph02"))) {
									yield return LoadAsset;
									if (string.IsNullOrEmpty (LoadAsset.error)) {
										GameObject pinhua = Instantiate (LoadAsset.assetBundle.LoadAsset ("ph02")) as GameObject;
										LoadAsset.assetBundle.Unload (false);
										pinhua.name = "ph02";
										if (PinhuaController.UserController.PinhuaMode == null) {
											PinhuaController.UserController.PinhuaMode = pinhua;
										} else {
											Destroy (PinhuaController.UserController.PinhuaMode);
											PinhuaController.UserController.PinhuaMode = pinhua;
										}

										if (node.Attributes ["zhuanjiao"] != null) {
											using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + node.Attributes ["zhuanjiao"].Value))) {
												yield return LoadTexture;
												if (string.IsNullOrEmpty (LoadTexture.error)) {
													pinhua.GetComponent<Pinhua2ChildPosition> ().Zhuanjiao = GlobeClass.ApplyTextureOfMips (LoadTexture.texture);
													pinhua.GetComponent<Pinhua2ChildPosition> ().Zhuanjiao.name = node.Attributes ["zjproductname"].Value;
												}
											}
										}
										if (node.Attributes ["bodaxian"] != null) {
											using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + node.Attributes ["bodaxian"].Value))) {
												yield return LoadTexture;
												if (string.IsNullOrEmpty (LoadTexture.error)) {
													pinhua.GetComponent<Pinhua2ChildPosition> ().Bodaxian = GlobeClass.ApplyTextureOfMips (LoadTexture.texture);
													pinhua.GetComponent<Pinhua2ChildPosition> ().Bodaxian.name = node.Attributes ["bdxproductname"].Value;
												}
											}
										}
										if (node.Attributes ["bodaxian2"] != null) {
											using (WWW LoadTexture =new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + node.Attributes ["bodaxian2"].Value))) {
												yield return LoadTexture;
												if (string.IsNullOrEmpty (LoadTexture.error)) {
													pinhua.GetComponent<Pinhua2ChildPosition> ().Bodaxian2 = GlobeClass.ApplyTextureOfMips (LoadTexture.texture);
													pinhua.GetComponent<Pinhua2ChildPosition> ().Bodaxian2.name = node.Attributes ["bdx2productname"].Value;
												}
											}
										}
										if (node.Attributes ["huapian"] != null) {
											using (WWW LoadTexture =new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + node.Attributes ["huapian"].Value))) {
												yield return LoadTexture;
												if (string.IsNullOrEmpty (LoadTexture.error)) {
													pinhua.GetComponent<Pinhua2ChildPosition> ().Huapian = GlobeClass.ApplyTextureOfMips (LoadTexture.texture);
													pinhua.GetComponent<Pinhua2ChildPosition> ().Huapian.name = node.Attributes ["hpproductname"].Value;
												}
											}
										}

										// Same restore as ph01, with the second band texture read
										// from bodaxian2.
										PinhuaController.UserController.DaZhuanBoDaXian = bool.Parse (node.Attributes ["dazhuancut"].Value);
										string[] positionText = node.Attributes ["position"].Value.Split (',');
										Vector3 position = new Vector3 (float.Parse (positionText [0]), float.Parse (positionText [1]), float.Parse (positionText [2]));

										string[] rotationText = node.Attributes ["rotation"].Value.Split (',');
										Vector3 rotation = new Vector3 (float.Parse (rotationText [0]), float.Parse (rotationText [1]), float.Parse (rotationText [2]));

										string[] sizeText = node.Attributes ["size"].Value.Split (',');
										Vector2 size = new Vector2 (float.Parse (sizeText [0]), float.Parse (sizeText [1]));

										pinhua.transform.position =position;
										pinhua.GetComponent<Pinhua2ChildPosition> ().Angle = float.Parse (node.Attributes ["angle"].Value);
										pinhua.transform.rotation =Quaternion.Euler (rotation);
										pinhua.GetComponent<Pinhua2ChildPosition> ().w = size.x;
										pinhua.GetComponent<Pinhua2ChildPosition> ().h = size.y;

										pinhua.GetComponent<Pinhua2ChildPosition> ().ZFIndex = int.Parse (node.Attributes ["zhuanfengindex"].Value);
										pinhua.GetComponent<Pinhua2ChildPosition> ().ZFColorIndex = int.Parse (node.Attributes ["zhuanfengcolorindex"].Value);

										pinhua.transform.localScale = new Vector3 (pinhua.transform.localScale.x, 0.001f, pinhua.transform.localScale.z);
										pinhua.SetActive (true);
										//下面的加载函数一定要放在设置位置角度的后面
										pinhua.GetComponent<Pinhua2ChildPosition> ().Initialize ();

									} else {
										UguiMessageBox.Show ("提示", "加载拼花模型失败，文件不存在");
									}
								}

							} else {
								//多组合块获得纹理
								FileInfo[] Textures = new DirectoryInfo (GlobeClass.GetAssetBunlde_Path () + "/Combination").GetFiles ();
								foreach (FileInfo BundleFile in Textures) {
									if (!UIController.UIObject.TextureAssetBundles.ContainsKey(BundleFile.Name))
                                    {
										WWW LoadAsset = new WWW("file://" +GlobeClass.EscapeURL(BundleFile.FullName));
										yield return LoadAsset;
										// A list of the design screen may have added it while this waited.
										if (string.IsNullOrEmpty (LoadAsset.error) && !UIController.UIObject.TextureAssetBundles.ContainsKey(BundleFile.Name)) {
											UIController.UIObject.TextureAssetBundles.Add (BundleFile.Name,LoadAsset.assetBundle);
										}
									}
								}
								//纹理加载结束
								using (WWW LoadAsset= new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() + "/" + node.Attributes["modename"].Value))) {
									yield return LoadAsset;
									if (string.IsNullOrEmpty (LoadAsset.error)) {
										// The composite block is loaded by its saved name, kept
										// inactive while set up, and replaces any previous pinhua.
										GameObject pinhua = Instantiate (LoadAsset.assetBundle.LoadAsset (node.Attributes ["modename"].Value)) as GameObject;
										pinhua.SetActive (false);
										LoadAsset.assetBundle.Unload (false);
										pinhua.name = node.Attributes ["modename"].Value;
										if (PinhuaController.UserController.PinhuaMode == null) {
											PinhuaController.UserController.PinhuaMode = pinhua;
										} else {
											Destroy (PinhuaController.UserController.PinhuaMode);
											PinhuaController.UserController.PinhuaMode = pinhua;
										}
										// Textures are matched by material index to the texture-i
										// and productnamei attributes, so the bundle's material
										// order must match the saved one.
										for (int i = 0; i < pinhua.GetComponent<MeshRenderer> ().materials.Length; i++) {
											if (node.Attributes ["texture-" + i.ToString ()] != null) {
												using (WWW LoadTexture =new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + node.Attributes ["texture-" + i.ToString ()].Value))) {
													yield return LoadTexture;
													if (string.IsNullOrEmpty (LoadTexture.error)) {
														pinhua.GetComponent<MeshRenderer> ().materials [i].mainTexture = GlobeClass.ApplyTextureOfMips (LoadTexture.texture);
														pinhua.GetComponent<MeshRenderer> ().materials [i].mainTexture.name = node.Attributes ["productname" + i.ToString ()].Value;
													}
												}

											}
										}


										string[] positionText = node.Attributes ["position"].Value.Split (',');
										Vector3 position = new Vector3 (float.Parse (positionText [0]), float.Parse (positionText [1]), float.Parse (positionText [2]));

										string[] rotationText = node.Attributes ["rotation"].Value.Split (',');
										Vector3 rotation = new Vector3 (float.Parse (rotationText [0]), float.Parse (rotationText [1]), float.Parse (rotationText [2]));

										// size holds the single Diameter written for composite
										// blocks.
										float size = float.Parse (node.Attributes ["size"].Value);

										pinhua.transform.position =position;
										pinhua.transform.rotation = Quaternion.Euler (rotation);
										pinhua.GetComponent<PinhuaMonomer> ().Diameter = size;

										pinhua.SetActive (true);
									} else {
										UguiMessageBox.Show ("提示", "加载拼花模型失败，文件不存在");
									}
								}
							}
				
							break;
						
						}
					
					}

				}
                	
                //卸载Resources里所有东西
                Resources.UnloadUnusedAssets();
				//模块加载结束
				UguiWaitingBox.Close();
            }else
            {
                // Version mismatch: the waiting box closes and the plan is refused with a message.
                UguiWaitingBox.Close();
                UguiMessageBox.Show("提示", "由于系统功能更新，您当前的方案已经不可用！");
            }
        }
        else
        {
            // A plan.xml that cannot be read closes the waiting box and shows the WWW error.
            UguiWaitingBox.Close();
            UguiMessageBox.Show("提示", LoadXml.error);
        }
        // Reached after a restore, a refusal or a read error, so the automatic restore from Start
        // runs only once.
        IsLoadPlan = false;
        LoadPlanName = string.Empty;
    }
	


}
