/*
 * Drives the image cropping panel, fed by a static instance that other scripts reach through
 * UserCut. GetProduct or RefreshProduct fits the texture into a box of defaultTexSize on its
 * longest side. They fill the Width/Height fields with pixel sizes, and SetTextureMaskSize clamps
 * those and redraws the crop frame Area in display units. SetFoorTex maps the frame back to
 * texture pixels, copies that block into a new texture and hands it to TextureController,
 * optionally uploading it first through UpLoadPhoto. Rotation and the 1x–3x zoom replace Tex and
 * rerun RefreshProduct, so ProductW/ProductH always match the current Tex.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Security;
using UnityEngine.UI;
using System.Xml;

public class CutController : MonoBehaviour {
	//CutController静态对象
	public static CutController UserCut = null;
	//input输入框
	public UnityEngine.UI.InputField Width;
	//input输入框
	public UnityEngine.UI.InputField Height;
	//width减号按钮
	public Button WidthMinus;
	//width添加按钮
	public Button WidthAdd;
	//heigth减号按钮
	public Button HeightMinus;
	//heitgh添加按钮
	public Button HeightAdd;
	//裁剪背景图片
	public RectTransform Product;
	//裁剪框
	public RectTransform Area;
	//产品尺寸文本
	public Text ProductSizeText;
	//这张图片是否已裁剪
	[System.NonSerialized]
	public bool IsCut;
	//没放大之前的图片宽度，浮点类型
	private float ProductW;
	//没放大之前的图片高度，浮点类型
	private float ProductH;
	//当前要裁剪的图片
	public Texture2D Tex;
	//缩放的倍数
	private float Scale = 1.0f;
	//默认产品尺寸显示大小
	public int defaultTexSize = 300;
	//这张图片是不是照片
	public static bool IsFromPhoto;

	//触发
	void Awake(){
		// The first instance to wake keeps the static slot; later instances leave it unchanged.
		if(UserCut == null){
			UserCut = this;
		}
	}

	void OnDestroy() {
		Tex = null;
		WidthMinus = null;
		WidthAdd = null;
		HeightMinus = null;
		HeightAdd = null;
	}

	//设置裁剪大小
	private void SetTextureMaskSize(){
		// Clamps both fields to the range 0 to the texture size and disables the button that would
		// step past a bound. It then scales the pixel size into display units, e.g. Width 600 on a
		// 1200-wide texture shown at ProductW 300 gives an Area width of 600*300/1200 = 150.
		if(Product.GetComponent<RawImage>().texture != null){
			Width.interactable = Height.interactable = WidthMinus.interactable = HeightMinus.interactable = HeightAdd.interactable = WidthAdd.interactable =true;
			//如果有值
			if(Width.text != string.Empty){
				//如果宽度大于等于图片宽度，则禁用加号按钮
				if(int.Parse(Width.text) >= Tex.width){
					Width.text = Tex.width.ToString();
					WidthAdd.interactable = false;
				}
				//如果宽度小于做小则宽度等于0
				if(int.Parse(Width.text) <= 0){
					Width.text = "0";
					WidthMinus.interactable = false;
				}
			}
			//如果有值
			if(Height.text != string.Empty){
				//如果高度大于等于图片高度，则禁用加号按钮
				if(int.Parse(Height.text) >= Tex.height){
					Height.text = Tex.height.ToString();
					HeightAdd.interactable = false;
				}
				//如果高度小于做小则高度等于0
				if(int.Parse(Height.text) <= 0){
					Height.text = "0";
					HeightMinus.interactable = false;
				}
			}
			//如果宽度不为零，高度不为零，且宽度不为空，高度不为空
			if(Width.text != "0" && Height.text != "0" && Width.text != string.Empty && Height.text != string.Empty){
				//宽度赋值
				float areaWidth = float.Parse(Width.text)* ProductW / Tex.width;
				//高度赋值
				float areaHeight = float.Parse(Height.text)* ProductH / Tex.height;
				//裁剪框视口矩阵大小,x=宽度，y=高度
				Area.sizeDelta = new Vector2(areaWidth,areaHeight);
			}else{
				//宽度与高度均等于零
				Area.sizeDelta = new Vector2(0,0);
			}
		}else{
			// With no texture loaded, every size control is locked and the frame is hidden.
			Width.interactable = Height.interactable = WidthMinus.interactable = HeightMinus.interactable = HeightAdd.interactable = WidthAdd.interactable = false;
			Area.sizeDelta = new Vector2(0,0);
		}
		// Each resize recentres the frame, so any earlier drag position is dropped.
		Area.anchoredPosition = new Vector2(0,0);
	}

	public void AddSum(InputField Textbox){
		// An empty field starts at 100; otherwise it steps up by 100 and SetTextureMaskSize pulls
		// it back to the texture width or height.
		if(Textbox.text == string.Empty){
			Textbox.text = "100";
		}else{
			Textbox.text = (int.Parse(Textbox.text)+100).ToString();
		}
		SetTextureMaskSize();
	}

	public void TextBoxEndInput(){
		SetTextureMaskSize();
	}

	public void MinusSum(InputField Textbox){
		if(Textbox.text == string.Empty){
			Textbox.text = "100";
		}else{
			// Steps down by 100; the following SetTextureMaskSize clamps a negative result to 0.
			Textbox.text = (int.Parse(Textbox.text)-100).ToString();
		}
		SetTextureMaskSize();
	}

	public void GetProduct(Texture2D texture){
		if(texture != null){
			// A new image starts at zoom 1 with the crop covering the whole texture, and the label
			// reads like "1200x600(1)".
			Scale = 1f;
			Tex = texture;
			Width.text = Tex.width.ToString();
			Height.text = Tex.height.ToString();
			Product.GetComponent<RawImage>().texture = Tex;
			ProductSizeText.text =  Tex.width.ToString()+"x"+Tex.height.ToString()+"(" +Scale.ToString()+")";
			if(Tex.width == Tex.height){
				ProductW = defaultTexSize;
				ProductH = defaultTexSize;
				Product.sizeDelta = new Vector2(ProductW,ProductH);
			}else if(Tex.width > Tex.height){
				ProductW = defaultTexSize;
				ProductH = (float)(defaultTexSize*Tex.height)/Tex.width;
				Product.sizeDelta = new Vector2(ProductW,ProductH);
			}else if(Tex.width < Tex.height){
				ProductH = defaultTexSize;
				ProductW = (float)(defaultTexSize*Tex.width)/Tex.height;
				Product.sizeDelta = new Vector2(ProductW,ProductH);
			}
			SetTextureMaskSize();
		}
	}

	//图片裁剪
	public void SetFoorTex(){
		// Cropping runs only with a texture and two non-zero, non-empty sizes.
		if (Product.GetComponent<RawImage>().texture != null && Width.text != string.Empty && Height.text != string.Empty && Width.text !="0" && Height.text !="0"){
			int startX  = 0;
			int startY = 0;
			// Converts the frame's left edge from display units, with the box centre as origin, to
			// texture pixels. For example ProductW 300, Tex width 1200, frame width 150 at x 0
			// gives (150+0-75)*1200/300 = 300. A frame exactly as wide as the box keeps start 0.
			if(Area.sizeDelta.x != ProductW){
				startX = Mathf.FloorToInt((ProductW/2+Area.anchoredPosition.x - Area.sizeDelta.x/2)*Tex.width / ProductW);
			}
			if(Area.sizeDelta.y != ProductH){
				startY = Mathf.FloorToInt((ProductH/2+Area.anchoredPosition.y - Area.sizeDelta.y/2)*Tex.height / ProductH);
			}
			// Pulls the start back so the block fits inside the texture, then floors at 0.
			if(startX+int.Parse(Width.text) > Tex.width ){
				startX = Tex.width - int.Parse(Width.text);
			}
			if(startY+int.Parse(Height.text) > Tex.height){
				startY = Tex.height - int.Parse(Height.text);
			}

			if(startX<0){
				startX = 0;
			}
			if(startY<0){
				startY = 0;
			}
			// The result is an RGB24 texture with no mipmaps and the exact size typed in the
			// fields.
			Texture2D cutTex = new Texture2D(int.Parse(Width.text),int.Parse(Height.text),TextureFormat.RGB24,false);
			cutTex.anisoLevel = 16;
			cutTex.filterMode = FilterMode.Trilinear;
			Color[] pixels = Tex.GetPixels(startX,startY,int.Parse(Width.text),int.Parse(Height.text));
			cutTex.SetPixels(pixels);
			cutTex.Apply();

			// Photo input first asks whether to upload to the custom products list. Declining
			// selects the crop locally under a timestamped "Default" name. Either answer clears
			// IsFromPhoto.
			if(IsFromPhoto){
				UguiMessageBox.Show("提示","是否需要上传到‘自定义产品’栏目中？",UguiMessageButtonStyle.OkAndCanel,(Ubtn)=>{
					if(Ubtn == UguiMessageButton.Ok){
						StartCoroutine(UpLoadPhoto(cutTex));
					}else{
						TextureController.UserTexture.SelectTextureName = "Default"+System.DateTime.Now.ToString("yyyyMMddHHmmss");
						TextureController.UserTexture.SetSelectTexture(cutTex,cutTex.width,cutTex.height);
						cutTex = null;
						Resources.UnloadUnusedAssets();
						//如果是异形铺贴那么直接显示异形的界面
						if(TextureController.UserTexture.PavingType == PavingMethod.Irregular){
							if(TextureController.UserTexture.PM == ProductModel.Look){
								UIController.UIObject.Irregular_Show();
							}
						}
					}
					IsFromPhoto = false;
				});
			}else{
				// Non-photo crops are selected directly without any upload prompt.
				TextureController.UserTexture.SetSelectTexture(cutTex,cutTex.width,cutTex.height);
				cutTex = null;
				Resources.UnloadUnusedAssets();
				//如果是异形铺贴那么直接显示异形的界面
				if(TextureController.UserTexture.PavingType == PavingMethod.Irregular){
					if(TextureController.UserTexture.PM == ProductModel.Look){
						UIController.UIObject.Irregular_Show();
					}
				}
			}
		}
	}

	//上传图片
	private IEnumerator UpLoadPhoto(Texture2D BigTexture){
		// The wait box is shown and one frame is yielded before the heavy encoding starts.
		UguiWaitingBox.Show("图片上传中...");
		yield return null;
		//等比获取小图片
		float width = BigTexture.width;
		float height = BigTexture.height;
		// The thumbnail's longest side becomes 240, e.g. 1200x600 gives 240x120, and 600x1200
		// gives 120x240.
		if(width > height){
			height = height*240/width;
			width = 240;
		}else{
			width = width*240/height;
			height = 240;
		}
		Texture2D MinTexture = GlobeClass.ApplyTextureByScale(BigTexture,Mathf.FloorToInt(width),Mathf.FloorToInt(height));

		// A per-user folder under the app path holds the saved images and the products_content.xml
		// index.
		string dirPath = GlobeClass.GetApp_FilePath()+"/user/"+UserDataHelper.User_Name;
		if(!Directory.Exists(dirPath)){
			Directory.CreateDirectory(dirPath);
		}

		//保存二进制	
		WWWForm message = new WWWForm();
		message.AddField ("a","saveproduct");
		message.AddBinaryData("thumb",BigTexture.EncodeToJPG(100));
		message.AddBinaryData("minthumb",MinTexture.EncodeToJPG(100));
		message.AddField("size",BigTexture.width.ToString()+"X"+BigTexture.height.ToString()+"mm");
		message.AddField ("name", UserDataHelper.User_Name);
		WWW NetworkObject = new WWW (LoginController.NetworkApi,message);
		yield return NetworkObject;
		UguiWaitingBox.Close();

		if(string.IsNullOrEmpty(NetworkObject.error)){
			// The server answers "-1" for failure, "-2" for over quota, or four '*'-separated
			// fields. Index 0 becomes the texture name and cid, 1 the title, 2 the full-image file
			// name and 3 the thumbnail file name.
			if(NetworkObject.text == "-1"){
				UguiMessageBox.Show("提示","图片上传失败！");
			}else if(NetworkObject.text == "-2"){
				UguiMessageBox.Show("提示","上传数量已超过上限，请删除一部分再重新上传！");
			}else{
				string[] Rulest = NetworkObject.text.Split('*');
				// Files are written only when both returned names resolve inside the user folder.
				if(Rulest.Length == 4 && IsInsideFolder(dirPath,Rulest[2]) && IsInsideFolder(dirPath,Rulest[3])){
					//写文件
					File.WriteAllBytes(dirPath+"/"+Rulest[2],BigTexture.EncodeToJPG());
					File.WriteAllBytes(dirPath+"/"+Rulest[3],MinTexture.EncodeToJPG());
					BigTexture.name = Rulest[0];

					Resources.UnloadUnusedAssets();

					//写入XML
					if(File.Exists(dirPath+"/products_content.xml")){
						XmlDocument xmlDoc = new XmlDocument();
						xmlDoc.XmlResolver = null;
						xmlDoc.Load(dirPath+"/products_content.xml");
						XmlNode root = xmlDoc.SelectSingleNode("note");
						XmlElement xe1 = xmlDoc.CreateElement("xml");
						xe1.SetAttribute("src",Rulest[3]);
						xe1.SetAttribute("puthumb",Rulest[2]);
						xe1.SetAttribute("parentid",GlobeClass.UserProductPid);
						xe1.SetAttribute("cid",Rulest[0]);
						xe1.SetAttribute("title",Rulest[1]);
						xe1.SetAttribute("ptitle","自定义产品");
						xe1.SetAttribute("size",BigTexture.width.ToString()+"X"+BigTexture.height.ToString()+"mm");
						root.AppendChild(xe1);
						xmlDoc.Save(dirPath+"/products_content.xml");
					}else{
						string xmlText = @"<?xml version=""1.0"" encoding=""UTF-8"" ?><note>content</note>";
						// The server's values are escaped for the single-quoted attributes, as the
						// XmlElement branch does.
						string content = "<xml src='"+SecurityElement.Escape(Rulest[3])+"' puthumb='"+SecurityElement.Escape(Rulest[2])+"' parentid='"+GlobeClass.UserProductPid+"' cid='"+SecurityElement.Escape(Rulest[0])+"' title='"+SecurityElement.Escape(Rulest[1])+"' ptitle='自定义产品' size='"+BigTexture.width.ToString()+"X"+BigTexture.height.ToString()+"mm' />";
						File.WriteAllText(dirPath+"/products_content.xml",xmlText.Replace("content",content));
					}
					// Reloads the product content and refreshes the user product list so the
					// upload shows up.
					GlobeClass.ResetProductContent();
					LoadProduct.LoadProductObject.GetComponent<LoadProduct>().RefreshUserProduct();
				}else{
					UguiMessageBox.Show("提示","图片上传失败！");
				}
			}
		}else{
			UguiMessageBox.Show("提示","图片上传失败！");
		}
		// Whatever the upload result, the cropped texture is still selected. Its name comes from
		// the server only on success.
		TextureController.UserTexture.SelectTextureName = BigTexture.name;
		TextureController.UserTexture.SetSelectTexture(BigTexture,BigTexture.width,BigTexture.height);
		BigTexture = null;
		Resources.UnloadUnusedAssets();
		//如果是异形铺贴那么直接显示异形的界面
		if(TextureController.UserTexture.PavingType == PavingMethod.Irregular){
			if(TextureController.UserTexture.PM == ProductModel.Look){
				UIController.UIObject.Irregular_Show();
			}
		}
	}

	//判断文件是否位于指定目录内
	private static bool IsInsideFolder(string folder, string fileName){
		// Null or empty names are rejected. The base path gets a trailing separator, so a sibling
		// such as "user/abc2" does not match the prefix of "user/abc".
		if(string.IsNullOrEmpty(fileName)){
			return false;
		}
		string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string full = Path.GetFullPath(folder + "/" + fileName);
		return full.StartsWith(baseFull, StringComparison.Ordinal);
	}

	//释放内存
	public void DisMemory(){
		// Clears the preview, the frame and the photo flag, then asks Unity to unload assets
		// nothing refers to.
		Product.GetComponent<RawImage>().texture = null;
		Tex = null;
		Area.sizeDelta = new  Vector2(0,0);
		Area.anchoredPosition = new  Vector2(0,0);
		IsFromPhoto = false;
		Resources.UnloadUnusedAssets();
	}

	//图片顺时针或者逆时针旋转
	public void RotationImage(Button Btn){
		// The button's GameObject name picks the direction; any other name does nothing.
		switch(Btn.name){
		case "RightRotation" :
			StartCoroutine(RotationTextureRight(Tex));
			break;
		case "LeftRotation":
			StartCoroutine(RotationTextureLeft(Tex));
			break;
		}
	}
	//顺时针旋转
	private IEnumerator RotationTextureRight(Texture2D Texture){
		// Runs one frame later. The new texture swaps width and height, and output pixel (x,y)
		// reads source (width-y-1, x) for a clockwise turn.
		yield return null;
		int width = Texture.width;
		int height = Texture.height;
		Texture2D NewTexture2d = new Texture2D(height, width, Texture.format, false);
		for (int x_start = 0; x_start < height; x_start++)
		{
			for (int y_start = 0; y_start < width; y_start++)
			{
				NewTexture2d.SetPixel(x_start, y_start, Texture.GetPixel(width - y_start - 1, x_start));

			}
		}
		NewTexture2d.Apply();
		Tex = NewTexture2d;
		RefreshProduct();
	}
	//逆时针旋转
	private IEnumerator RotationTextureLeft(Texture2D Texture){
		yield return null;
		int width = Texture.width;
		int height = Texture.height;
		Texture2D NewTexture2d = new Texture2D(height, width, Texture.format, false);
		for (int x_start = 0; x_start < height; x_start++)
		{
			for (int y_start = 0; y_start < width; y_start++)
			{
				NewTexture2d.SetPixel(x_start, y_start, Texture.GetPixel(y_start, height - x_start - 1));

			}
		}
		NewTexture2d.Apply();
		Tex = NewTexture2d;
		RefreshProduct();
	}
	//刷新产品尺寸
	private void RefreshProduct(){
		// Same layout step as GetProduct but keeps Scale, so the label still shows the current
		// zoom.
		Width.text = Tex.width.ToString();
		Height.text = Tex.height.ToString();
		Product.GetComponent<RawImage>().texture = Tex;
		ProductSizeText.text =  Tex.width.ToString()+"x"+Tex.height.ToString()+"(" +Scale.ToString()+")";
		if(Tex.width == Tex.height){
			ProductW = defaultTexSize;
			ProductH = defaultTexSize;
			Product.sizeDelta = new Vector2(ProductW,ProductH);
		}else if(Tex.width > Tex.height){
			ProductW = defaultTexSize;
			ProductH = (float)(defaultTexSize*Tex.height)/Tex.width;
			Product.sizeDelta = new Vector2(ProductW,ProductH);
		}else if(Tex.width < Tex.height){
			ProductH = defaultTexSize;
			ProductW = (float)(defaultTexSize*Tex.width)/Tex.height;
			Product.sizeDelta = new Vector2(ProductW,ProductH);
		}
		SetTextureMaskSize();
	}
	//放大
	public void Enlarge(){
		// Zoom steps are whole numbers from 1 to 3, resampling from the current Tex. Going 1→2 on
		// 800 px gives 800/1*2 = 1600, and 2→3 gives 1600/2*3 = 2400.
		if (Scale < 3 ) {
			Scale += 1;
			int newWidth = Mathf.FloorToInt (Tex.width / (Scale - 1) * Scale);
			int newHeight = Mathf.FloorToInt (Tex.height / (Scale - 1) * Scale);
			Tex = GlobeClass.ApplyTextureByScale (Tex, newWidth, newHeight);
			RefreshProduct ();
		}
	}
	//缩小
	public void Narrow(){
		// Reverses a zoom step: 3→2 on 2400 px gives 2400/3*2 = 1600.
		if (Scale > 1) {
			Scale -= 1;
			int newWidth = Mathf.FloorToInt (Tex.width / (Scale + 1) * Scale);
			int newHeight = Mathf.FloorToInt (Tex.height / (Scale + 1) * Scale);
			Tex = GlobeClass.ApplyTextureByScale (Tex, newWidth, newHeight);
			RefreshProduct ();
		}
	}
}
