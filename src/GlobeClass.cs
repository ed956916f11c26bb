/*
 * Static, app-wide state and helpers. XML catalogs are read from a brand folder under
 * Application.persistentDataPath and cached in static fields. Path getters create their folders on
 * demand. Other helpers copy, resample and load textures, compute screen-dependent scales and web
 * view insets, and parse strings. All paths depend on UserDataHelper.User_Name and
 * UserDataHelper.Brand, so both must be set before any loader or getter runs. The lazy loaders
 * fill a cache only when it is null, so UnLoadData followed by another call reloads from disk.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;

public class GlobeClass : MonoBehaviour {
	/// <summary>
	/// Default scene values. UnLoadData sets the name to an empty string, not to null.
	/// </summary>
	public static string OpenSceneName = "WFBJQ-008A";
	/// <summary>
	/// Same "widthXheightmm" form that JSTotal parses.
	/// </summary>
	public static string OpenSceneSize = "5000X2800mm";
	public static float AnimSpeed = 0.3f;
	public static bool IsTouch = false;
	public static string HideScene;
	public static XmlNodeList ProductMenuNodes;
	public static XmlNodeList ProductNodes;
	public static XmlNodeList SceneTypeNodes;
	public static System.Collections.Hashtable SceneModePrice;
	public static System.Collections.Hashtable PSBMenus;
	public static System.Collections.Hashtable PSBProducts;
	/// <summary>
	/// The only cache created up front. UnLoadData does not clear it.
	/// </summary>
	public static System.Collections.Hashtable SceneClicks = new Hashtable ();
	/// <summary>
	/// For a user name of "abc" this gives "uabc".
	/// </summary>
	public static string UserProductPid { get { return "u" + UserDataHelper.User_Name; } }
	public static LoginController.AppTypeEnum App_Type = LoginController.AppTypeEnum.IpadAppStore;
	/// <summary>
	/// The current user name is appended to the query as is.
	/// </summary>
	public static string UpdateUrl { get { return "http://app.example/front/?m=api&a=updatepermissions&username=" + UserDataHelper.User_Name; } }
	//版本检查地址
	public static string WebPath = "http://app.example/auth/";
	/// <summary>
	/// 把服务器返回的文本包装成读取器，供 XmlDocument.Load 读取
	/// </summary>
	public static System.IO.TextReader Rewrapping(string text)
	{
		return new System.IO.StringReader(text);
	}
	/// <summary>
	/// Fills only the caches that are still null. Both files need a root element named "note",
	/// whose children become the node lists. Product entries from the user's own file are appended
	/// after the brand's, so they come last in ProductNodes.
	/// </summary>
	public static void SetProductMenuAndContent()
	{
		if(ProductMenuNodes == null)
		{
			XmlDocument xDoc=new XmlDocument();
			xDoc.Load(GetXml_Path()+"/products_menu.xml");
			
			XmlNode rootNode = xDoc.SelectSingleNode("note");
			ProductMenuNodes = rootNode.ChildNodes;
		}
		if(ProductNodes == null)
		{
			XmlDocument xDoc=new XmlDocument();
			xDoc.Load(GetXml_Path()+"/products_content.xml");
			// GetUserProduct_Path creates the user folder as a side effect, even when no file is
			// found there.
			if(System.IO.File.Exists(GetUserProduct_Path()+"/products_content.xml"))
			{
				XmlDocument UserDoc=new XmlDocument();
				UserDoc.Load(GetUserProduct_Path()+"/products_content.xml");
				foreach (XmlNode node in UserDoc.SelectSingleNode("note").ChildNodes)
				{
					// A deep import is required because AppendChild rejects a node that belongs to
					// another XmlDocument.
					XmlNode PNode = xDoc.ImportNode(node,true);
					xDoc.SelectSingleNode("note").AppendChild(PNode);
				}
			}
			// ChildNodes is a live list of xDoc, so the cache keeps the whole merged document
			// alive.
			ProductNodes = xDoc.SelectSingleNode("note").ChildNodes;
		}
	}
	/// <summary>
	/// Same merge as SetProductMenuAndContent but always reloads, replacing the cached ProductNodes.
	/// </summary>
	public static void ResetProductContent()
	{
		XmlDocument xDoc=new XmlDocument();
		xDoc.Load(GetXml_Path()+"/products_content.xml");
		if(System.IO.File.Exists(GetUserProduct_Path()+"/products_content.xml"))
		{
			XmlDocument UserDoc=new XmlDocument();
			UserDoc.Load(GetUserProduct_Path()+"/products_content.xml");
			foreach (XmlNode node in UserDoc.SelectSingleNode("note").ChildNodes)
			{
				XmlNode PNode = xDoc.ImportNode(node,true);
				xDoc.SelectSingleNode("note").AppendChild(PNode);
			}
		}
		ProductNodes = xDoc.SelectSingleNode("note").ChildNodes;
	}
	/// <summary>
	/// Screen height expressed in a 1024-wide reference space. For example, 2048x1536 gives
	/// 1536*0.5 = 768.
	/// </summary>
	public static float GetScaleSceneHeight()
	{
		return Screen.height*(1024f/Screen.width);
	}
	/// <summary>
	/// Accepts "(x, y, z)" as written by Vector3.ToString, whose numbers take a decimal point on
	/// every device, so they are read in the invariant culture.
	/// </summary>
	public static Vector3 StringToVector3(string text)
	{
		// For "(1.0, 2.5, 3.0)" the split gives "1.0", " 2.5" and " 3.0". float.Parse accepts the
		// leading spaces by default. Fewer than three parts throws IndexOutOfRangeException.
		string[] posxyz = text.Replace("(",string.Empty).Replace(")",string.Empty).Split(',');
		return new Vector3(float.Parse(posxyz[0],System.Globalization.CultureInfo.InvariantCulture),float.Parse(posxyz[1],System.Globalization.CultureInfo.InvariantCulture),float.Parse(posxyz[2],System.Globalization.CultureInfo.InvariantCulture));
	}
	public static Vector2 StringToVector2(string text)
	{
		string[] posxy = text.Replace("(",string.Empty).Replace(")",string.Empty).Split(',');
		return new Vector2(float.Parse(posxy[0],System.Globalization.CultureInfo.InvariantCulture),float.Parse(posxy[1],System.Globalization.CultureInfo.InvariantCulture));
	}
	/// <summary>
	/// Every getter here follows one pattern: build the path, create the folder if it is missing
	/// (CreateDirectory also creates any missing parents), and return the path without a trailing
	/// slash. Paths under "Files" are shared or per brand; paths under "User" are per user name.
	/// </summary>
	public static string GetUserProduct_Path()
	{
		if (!System.IO.Directory.Exists(	Application.persistentDataPath+ "/Files/user/"+UserDataHelper.User_Name))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/user/"+UserDataHelper.User_Name);  
		return Application.persistentDataPath+"/Files/user/"+UserDataHelper.User_Name;
	}
	
	public static string GetHelp_Path()
	{
		if (!System.IO.Directory.Exists(	Application.persistentDataPath+ "/Files/help"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/help");  
		return Application.persistentDataPath+"/Files/help";
	}
	/// <summary>
	/// Per user and also per brand, unlike the plan and case folders, which are per user only.
	/// </summary>
	public static string GetZDYHP_Path()
	{
		if (!System.IO.Directory.Exists(	Application.persistentDataPath+ "/User/"+UserDataHelper.User_Name+"/"+UserDataHelper.Brand+"/ZDYHP"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/User/"+UserDataHelper.User_Name+"/"+UserDataHelper.Brand+"/ZDYHP");  
		return Application.persistentDataPath+"/User/"+UserDataHelper.User_Name+"/"+UserDataHelper.Brand+"/ZDYHP";
	}
	
	public static string GetZJBDX_Path()
	{
		if (!System.IO.Directory.Exists(	Application.persistentDataPath+ "/User/"+UserDataHelper.User_Name+"/"+UserDataHelper.Brand+"/ZJBDX"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/User/"+UserDataHelper.User_Name+"/"+UserDataHelper.Brand+"/ZJBDX");  
		return Application.persistentDataPath+"/User/"+UserDataHelper.User_Name+"/"+UserDataHelper.Brand+"/ZJBDX";
	}
	public static string GetUserPlan_Path()
	{
		if (!System.IO.Directory.Exists(	Application.persistentDataPath+ "/User/"+UserDataHelper.User_Name+"/Plan"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/User/"+UserDataHelper.User_Name+"/Plan");  
		return Application.persistentDataPath+"/User/"+UserDataHelper.User_Name+"/Plan";
	}
	public static string GetScene_Path()
	{
		if (!System.IO.Directory.Exists(	Application.persistentDataPath+ "/Files/scene"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/scene");  
		return Application.persistentDataPath+"/Files/scene";
	}
	public static string GetProduct_Path()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+ "/Files/"+UserDataHelper.Brand+"/uploadfile"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/uploadfile");  
		return Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/uploadfile";
	}
	/// <summary>
	/// The folder that SetProductMenuAndContent and ResetProductContent read.
	/// </summary>
	public static string GetXml_Path()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+ "/Files/"+UserDataHelper.Brand+"/xml"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/xml");  
		return Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/xml";
	}
	public static string GetApp_FilePath()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+"/Files"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files");  
		return Application.persistentDataPath+"/Files";
	}
	public static string GetApp_Temp()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+"/Files/Temp"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/Temp");  
		return Application.persistentDataPath+"/Files/Temp";
	}
	/// <summary>
	/// The loaders below read GetBrand_FilePath()+"/xml". This is the same folder GetXml_Path
	/// returns, but this getter does not create the xml subfolder.
	/// </summary>
	public static string GetBrand_FilePath()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand);  
		return Application.persistentDataPath+"/Files/"+UserDataHelper.Brand;
	}
	public static string GetUser_FilePath()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+"/User/"+UserDataHelper.User_Name))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/User/"+UserDataHelper.User_Name);  
		return Application.persistentDataPath+"/User/"+UserDataHelper.User_Name;
	}
	public static string GetLocationCasePath()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+"/User/"+UserDataHelper.User_Name+"/LocationCase"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/User/"+UserDataHelper.User_Name+"/LocationCase");  
		return Application.persistentDataPath+"/User/"+UserDataHelper.User_Name+"/LocationCase";
	}
	/// <summary>
	/// The image folders sit under "assetbunldeimages", spelled as it is on disk.
	/// </summary>
	public static string GetPinhuaImage_Path()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Pinhua"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Pinhua");  
		return Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Pinhua";
	}
	public static string GetHuapianImage_Path()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Huapian"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Huapian");  
		return Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Huapian";
	}
	public static string GetZjbdxImage_Path()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/ZjBdx"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/ZjBdx");  
		return Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/ZjBdx";
	}
	public static string GetIrregularImage_Path()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Irregular"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Irregular");  
		return Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Irregular";
	}
	public static string GetConventionImage_Path()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Convention"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Convention");  
		return Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldeimages/Convention";
	}
	public static string GetAssetBunlde_Path()
	{
		if (!System.IO.Directory.Exists(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldes"))	
			System.IO.Directory.CreateDirectory(Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldes");  
		return Application.persistentDataPath+"/Files/"+UserDataHelper.Brand+"/assetbunldes";
	}
	/// <summary>
	/// Nulls the XML caches so the next loader call reads from disk again. SceneClicks is left as
	/// it is, and the two names become empty strings.
	/// </summary>
	public static void UnLoadData()
	{
		ProductMenuNodes=null;
		ProductNodes = null;
		SceneTypeNodes = null;
		SceneModePrice = null;
		PSBMenus = null;
		PSBProducts = null;
		OpenSceneName = string.Empty;
		HideScene = string.Empty;
	}
	/// <summary>
	/// Menus are keyed by their "id" attribute and products by "name". On a duplicate key the first
	/// node wins. A node without the attribute throws NullReferenceException, because the attribute
	/// indexer returns null. Each table is assigned before its file is loaded, so after a failed
	/// load it stays empty and is not retried until UnLoadData.
	/// </summary>
	public static void GetPSBProducts()
	{
		if(PSBMenus == null)
		{
			PSBMenus = new Hashtable();
			XmlDocument xDoc = new XmlDocument();
			xDoc.Load(GetBrand_FilePath()+"/xml/psbmenu.xml");
			var nodes = xDoc.SelectSingleNode("note").ChildNodes;
			foreach(XmlNode node in nodes)
			{
				string key = node.Attributes["id"].Value;
				if(!PSBMenus.Contains(key))
				{
					PSBMenus.Add(key,node);
				}
			}
			
		}
		if(PSBProducts == null)
		{
			PSBProducts = new Hashtable();
			XmlDocument xDoc = new XmlDocument();
			xDoc.Load(GetBrand_FilePath()+"/xml/psb.xml");
			var nodes = xDoc.SelectSingleNode("note").ChildNodes;
			foreach(XmlNode node in nodes)
			{
				string key = node.Attributes["name"].Value;
				if(!PSBProducts.Contains(key))
				{
					PSBProducts.Add(key,node);
				}
			}
		}
	}
	/// <summary>
	/// Always reloads. The key joins scene_number and title and upper-cases the result, so "a1" and
	/// "Hall" give "A1HALL". On a duplicate key the first node wins.
	/// </summary>
	public static void GetSceneModePrice()
	{
		XmlDocument xDoc = new XmlDocument();
		xDoc.Load(GetBrand_FilePath()+"/xml/sceneprice.xml");
		var nodes = xDoc.SelectSingleNode("note").ChildNodes;
		SceneModePrice = new Hashtable();
		foreach(XmlNode node in nodes)
		{
			string key = (node.Attributes["scene_number"].Value+node.Attributes["title"].Value).ToUpper();
			if(!SceneModePrice.Contains(key))
			{
				SceneModePrice.Add(key,node);
			}
		}
	}
	/// <summary>
	/// Always reloads, replacing the cached list.
	/// </summary>
	public static void GetSceneType()
	{
		XmlDocument xDoc = new XmlDocument();
		xDoc.Load(GetBrand_FilePath()+"/xml/typeclass.xml");
		SceneTypeNodes = xDoc.SelectSingleNode("note").ChildNodes;
	}
	/// <summary>
	/// Copies the pixels into a new texture without mipmaps, with trilinear filtering and
	/// anisotropic level 16. GetPixels needs the source texture to be readable.
	/// </summary>
	public static Texture2D ApplyTextureByTexture(Texture2D tex)
	{
		int w =tex.width;
		int h =tex.height;
		Texture2D newTex = new Texture2D(w,h,tex.format,false);
		newTex.anisoLevel = 16;
		newTex.filterMode = FilterMode.Trilinear;
		Color[] pix = tex.GetPixels(0,0,w,h);
		newTex.SetPixels(pix);
		newTex.Apply();
		return newTex;
	}
	/// <summary>
	/// Apply regenerates the mip chain. The negative bias makes sampling pick more detailed mip
	/// levels, which looks sharper.
	/// </summary>
	public static Texture2D ApplyTextureOfMips(Texture2D tex)
	{
		int w =tex.width;
		int h =tex.height;
		Texture2D newTex = new Texture2D(w,h,tex.format,true);
		newTex.anisoLevel = 16;
		newTex.filterMode = FilterMode.Trilinear;
		newTex.mipMapBias =-1.5f;
		Color[] pix = tex.GetPixels(0,0,w,h);
		newTex.SetPixels(pix);
		newTex.Apply();
		return newTex;
	}
	public static Texture2D ApplyTextureByTextureOfMips(Texture2D tex)
	{
		// With PinhuaScale 0.5 (screens up to 1024 wide), a 512x512 texture becomes 256x256.
		int w = Mathf.FloorToInt(tex.width*PinhuaScale());
		int h = Mathf.FloorToInt(tex.height*PinhuaScale());
		return ApplyTextureByScale(tex,w,h,true);
	}
	/// <summary>
	/// What a paving camera sees, read into a texture (RGB24, the size of its target).
	/// </summary>
	public static Texture2D RenderCamera(Camera cam)
	{
		// ReadPixels reads from the active render texture, so the camera's target must be active
		// before rendering and reading.
		RenderTexture.active = cam.targetTexture;
		cam.Render();
		Texture2D tex = new Texture2D(cam.targetTexture.width, cam.targetTexture.height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0, false);
		tex.Apply();
		// Clears the active target so later rendering is not redirected.
		RenderTexture.active = null;
		return tex;
	}
	/// <summary>
	/// A paving texture's name: paving@pattern@the products on the pattern joined by '$'
	/// (PlanController and VRController split it).
	/// </summary>
	public static string PavingTextureName(string PavingName, GameObject Mode)
	{
		System.Collections.Generic.List<string> Products = new System.Collections.Generic.List<string>();
		// Inactive children are included. Each texture name is listed once, in the order it is
		// first seen.
		foreach (MeshRenderer Zhuan in Mode.GetComponentsInChildren<MeshRenderer>(true))
		{
			if (Zhuan.material.mainTexture != null && !Products.Contains(Zhuan.material.mainTexture.name))
				Products.Add(Zhuan.material.mainTexture.name);
		}
		// Paving "P1", pattern "M2" and textures "a" and "b" give "P1@M2@a$b". With no textures,
		// the name ends in "@".
		return PavingName + "@" + Mode.name + "@" + string.Join("$", Products.ToArray());
	}
	/// <summary>
	/// The pattern of that name from the paving bundles that UIController loaded, placed under parent.
	/// </summary>
	public static GameObject InstantiateFromBundles(string ModeName, Transform parent)
	{
		foreach (AssetBundle Bundle in UIController.UIObject.TextureAssetBundles.Values)
		{
			// Asset names are looked up in lower case. The first bundle, in dictionary order, that
			// holds a GameObject of that name wins. If none does, the method returns null.
			UnityEngine.Object Asset = Bundle.LoadAsset(ModeName.ToLower());
			if (Asset is GameObject)
			{
				GameObject Mode = Instantiate(Asset) as GameObject;
				Mode.name = ModeName;
				// With false, the prefab's local position, rotation and scale are kept under the
				// new parent.
				Mode.transform.SetParent(parent, false);
				return Mode;
			}
		}
		return null;
	}
	/// <summary>
	/// A screen 1024 wide gives 0.5, and one 2048 wide gives 1.0.
	/// </summary>
	public static float PinhuaScale()
	{
		float normal = Screen.width/1024.0f;
		if(normal<=(1))
			return 0.5f;
		return 1.0f;
	}
	/// <summary>
	/// Screens up to 1024 wide get 2.0, and wider ones get 1.5.
	/// </summary>
	public static float IrregularScale()
	{
		float normal = Screen.width/1024.0f;
		if(normal<=(1))
			return 2.0f;
		return 1.5f;
	}
	/// <summary>
	/// Fits the texture into a w x h box while keeping its aspect ratio, and doubles the box on
	/// screens wider than 1024. For example, a 400x200 texture with w = h = 100 on a 2048-wide
	/// screen uses a 200x200 box, giving 200 x floor(200*200/400) = 200x100. The sprite pivot is
	/// bottom-left.
	/// </summary>
	public static Sprite CreatSprite(Texture2D tex,int w ,int h)
	{
		if(Screen.width>1024)
		{
			w = 2*w;
			h = 2*h;
		}
		int TempW = 0;
		int TempH = 0;
		if(tex.width >= tex.height)
		{
			TempW = w;
			TempH = Mathf.FloorToInt((float)tex.height*w/tex.width);
		}
		else if(tex.width < tex.height)
		{
			TempH = h;
			TempW = Mathf.FloorToInt((float)tex.width*h/tex.height);
		}
		Texture2D texture = ApplyTextureByScale(tex,TempW,TempH);
		texture.Apply();
		return Sprite.Create(texture, new Rect(0,0,TempW,TempH),new Vector2(0,0));
	}
	/// <summary>
	/// LoadImage decodes PNG or JPG bytes and resizes the 1x1 texture to the image size. Passing
	/// true frees the CPU copy, so this texture's pixels cannot be read afterwards.
	/// </summary>
	public static Sprite CreatSprite(byte[] Bytes)
	{
		Texture2D tex = new Texture2D(1,1,TextureFormat.ARGB32,false);
		tex.LoadImage(Bytes,true);
		return Sprite.Create(tex, new Rect(0,0,tex.width,tex.height),new Vector2(0,0));
	}
	/// <summary>
	/// Bilinear resample: destination pixel (j, i) samples the source at (j/width, i/height). A
	/// width of 2 therefore samples u = 0 and u = 0.5. The source must be readable, and the result
	/// has no mipmaps.
	/// </summary>
	public static Texture2D ApplyTextureByScale(Texture2D tex, int width, int height)
	{
		Texture2D newTexture = new Texture2D(width,height,tex.format,false);
		for (int i = 0; i < newTexture.height; i++) 
		{
			for (int j = 0; j < newTexture.width; j++)
			{
				Color thiscolor = tex.GetPixelBilinear(((float)j / newTexture.width),((float)i/ newTexture.height));
				newTexture.SetPixel(j, i, thiscolor);
			}
		}
		newTexture.Apply();
		
		return newTexture;
	}
	/// <summary>
	/// Same resample as the overload above. This one also keeps the source name, sets anisotropic
	/// level 16 and trilinear filtering, and sets the mip bias only when mipmaps are requested.
	/// </summary>
	public static Texture2D ApplyTextureByScale(Texture2D tex, int width, int height,bool mips)
	{
		Texture2D newTexture = new Texture2D(width,height,tex.format,mips);
		newTexture.name = tex.name;
		for (int i = 0; i < newTexture.height; i++) 
		{
			for (int j = 0; j < newTexture.width; j++)
			{
				Color thiscolor = tex.GetPixelBilinear(((float)j / newTexture.width),((float)i/ newTexture.height));
				newTexture.SetPixel(j, i, thiscolor);
			}
		}
		newTexture.anisoLevel = 16;
		if(mips)
			newTexture.mipMapBias= -1.5f;
		newTexture.filterMode = FilterMode.Trilinear;
		newTexture.Apply();
		return newTexture;
	}
	/// <summary>
	/// LoadImage replaces the initial width and height with the image's own size, so the arguments
	/// only set a placeholder size.
	/// </summary>
	public static Texture2D LoadTextureByPath(int width,int height,string path)
	{
		byte[] b = System.IO.File.ReadAllBytes(path);
		Texture2D texture = new Texture2D(width,height);
		texture.LoadImage(b);
		texture.Apply();
		return texture;
	}
	
	/// <summary>
	/// NoRWEnable is passed to LoadImage as its markNonReadable flag. When it is true, the upload
	/// has already happened and the pixels are released, so Apply is skipped.
	/// </summary>
	public static Texture2D LoadTextureByPath(string path,bool NoRWEnable)
	{
		byte[] b = System.IO.File.ReadAllBytes(path);
		Texture2D texture = new Texture2D(1,1);
		texture.LoadImage(b,NoRWEnable);
		if(!NoRWEnable)
			texture.Apply();
		return texture;
	}
	public static Texture2D LoadTextureByPath(string path)
	{
		byte[] b = System.IO.File.ReadAllBytes(path);
		Texture2D texture = new Texture2D(1,1);
		texture.LoadImage(b);
		texture.Apply();
		return texture;
	}
	/// <summary>
	/// Scales the insets from a 768-high reference and centers a 1024*scale-wide area horizontally.
	/// For example, on 1366x768 the scale is 1 and (1366-1024)/2 = 171, so a left inset of 10
	/// becomes 181.
	/// </summary>
	public static UniWebViewEdgeInsets GetInsetsByHeight(UniWebViewEdgeInsets insets)
	{
		float scale =UniWebViewHelper.screenHeight/768.0f;
		return new UniWebViewEdgeInsets(Mathf.FloorToInt(insets.top*scale),Mathf.FloorToInt(((UniWebViewHelper.screenWidth-1024.0f*scale)/2.0f)+insets.left*scale),Mathf.FloorToInt(insets.bottom*scale),Mathf.FloorToInt(((UniWebViewHelper.screenWidth-1024.0f*scale)/2.0f)+insets.right*scale));
	}
	/// <summary>
	/// The same idea with a 1024-wide reference: half of the leftover height is added to the top
	/// and bottom. For example, on 1024x1024 that leftover is (1024-768)/2 = 128.
	/// </summary>
	public static UniWebViewEdgeInsets GetInsetByWidth(UniWebViewEdgeInsets insets)
	{
		float scale =UniWebViewHelper.screenWidth/1024.0f;
		return new UniWebViewEdgeInsets(Mathf.FloorToInt(((UniWebViewHelper.screenHeight-768.0f*scale)/2.0f)+insets.top*scale),Mathf.FloorToInt(insets.left*scale),Mathf.FloorToInt(((UniWebViewHelper.screenHeight-768.0f*scale)/2.0f)+insets.bottom*scale),Mathf.FloorToInt(insets.right*scale));
	}
	/// <summary>
	/// Returns 32 lowercase hex characters. Encoding.ASCII turns any non-ASCII character into '?'
	/// before hashing.
	/// </summary>
	public static string MD5Encrypt(string EncryptString)
	{
		System.Security.Cryptography.MD5 Md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		return BitConverter.ToString(Md5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(EncryptString))).Replace("-", string.Empty).ToLower();
	}
	/// <summary>
	/// The URL is lower-cased before matching, so ParameterName must be given in lower case, and
	/// the value comes back lower-cased. ParameterName is inserted into the pattern as it is. For
	/// "a.html?ID=5&amp;x=1" and "id" the result is "5". A missing or empty parameter gives an
	/// empty string.
	/// </summary>
	public static string GetUrlParameter(string Url,string ParameterName)
	{
		System.Text.RegularExpressions.Regex m_reg = new System.Text.RegularExpressions.Regex( "(?:^|\\?|&)"+ParameterName+"=([^&]*)(?:&|$)" );
		System.Text.RegularExpressions.Match m = m_reg.Match(Url.ToLower());
		if(m.Success)
		{
			return m.Groups[1].Value;
		}
		return string.Empty;
	}
	public static string EscapeURL(string path)
	{
		return path;
	}
	/// <summary>
	/// True for aspect ratios wider than 1.5. For example, 1920x1080 (1.78) gives true and
	/// 2048x1536 (1.33) gives false.
	/// </summary>
	public static bool IsEnableVR()
	{
		return ((float)Screen.width/Screen.height)>1.5f;
	}
	/// <summary>
	/// "a/b/Tile.prefab" gives "Tile".
	/// </summary>
	public static string GetAssetBundleName(string path)
	{
		string[] vs = path.Split(new char[]{'/'});
		return vs[vs.Length-1].Replace(".prefab",string.Empty);
	}
	/// <summary>
	/// Destroy only takes effect at the end of the frame, so childCount stays stable during the
	/// loop. DetachChildren empties the list at once, and the unload call then frees assets that
	/// nothing references any more.
	/// </summary>
	public static void ClearList(RectTransform List)
	{
		for(int i = 0; i < List.childCount;i++)
		{
			Destroy(List.GetChild(i).gameObject);
		}
		List.DetachChildren();
		Resources.UnloadUnusedAssets();
	}
	/// <summary>
	/// Scales a total in proportion to area. OldSize is "widthXheightmm" and Width and Height are
	/// in millimetres. For example, "4000X2500mm" is 10 m², so an OldTotal of 1000 is 100 per m²,
	/// and a new 2000x1000 area (2 m²) gives 200. Here float.Parse uses the current culture.
	/// </summary>
	public static float JSTotal(string OldSize,float OldTotal,float Width,float Height)
	{
		float OldWidth = float.Parse(OldSize.Replace("mm",string.Empty).Split('X')[0])/1000.0f;
		float OldHeight = float.Parse(OldSize.Replace("mm",string.Empty).Split('X')[1])/1000.0f;
		return Width/1000.0f*(Height/1000.0f)*(OldTotal/(OldWidth*OldHeight));	
		
	}
}
