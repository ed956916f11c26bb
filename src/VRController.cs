/*
 * Packages the current scene's floor tiling, placed tiles and decorative inlay into textures plus
 * a "paving.xml" description, and posts them to the server for one selected invited user. It also
 * manages the invited-user list: adding users, resending codes, loading the list and polling
 * online state. All requests go to LoginController.NetworkApi as form posts whose "a" field names
 * the action. Texture bytes build up in Files during GetSceneFile and are sent in one request.
 * GetVRList fills VRList and then starts RefreshState, which keeps re-arming itself every 30
 * seconds until CloseVRList stops it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// VR控制
/// </summary>
public class VRController : MonoBehaviour
{
    /// <summary>
    /// Enabled in Start only when the current mode is panoramic and the orbit camera does not
    /// rotate from outside.
    /// </summary>
    public Toggle VRBtn;  
    public VRUserPage VRList;
    /// <summary>
    /// Set to the first instance that wakes; later instances leave it unchanged.
    /// </summary>
    public static VRController Init;
	public GameObject LoadUI;
    /// <summary>
    /// Maps an upload file name to its encoded bytes. It is cleared at the start of each
    /// GetSceneFile and keeps the first bytes added under a name, so textures that map to the same
    /// name are sent only once.
    /// </summary>
    public Hashtable Files = new Hashtable();
    /// <summary>
    /// Maps a user id to the raw "online" attribute from the last state poll; "0" means offline.
    /// </summary>
    public Hashtable StateList = new Hashtable();
    void Awake()
    {
        if (Init == null)
        {
            Init = this;
        }
    }
	void Start () 
    {
        // Start from the panoramic flag, then force off for the outside-rotation camera case
        // below.
        VRBtn.interactable = ModeStaticClass.ModeClass.IsPanoramic;
        if (ModeStaticClass.ModeClass.CameraOrbitController != null)
        {
            if (ModeStaticClass.ModeClass.CameraOrbitController.RotationType == CameraRotationType.Outside)
            { 
                VRBtn.interactable = false;
            }
        }
       
    }
    /// <summary>
    /// Waits 30 seconds before each poll, so the first refresh comes 30 seconds after the list
    /// loads. It restarts itself by name whether or not the request failed, which is why
    /// CloseVRList can stop the whole chain with one StopCoroutine call.
    /// </summary>
    IEnumerator RefreshState()
    {
        yield return new WaitForSeconds(30);
        WWWForm message = new WWWForm();
        message.AddField("a", "vronline");
        message.AddField("username", UserDataHelper.User_Name);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;
      
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // Cleared so that users who drop out of the reply no longer keep an old state.
            StateList.Clear();
            XmlDataDocument XDT = new XmlDataDocument();
            XDT.LoadXml(NetworkObject.text);
            // The reply is expected as a root "note" element whose children each carry "id" and
            // "online" attributes.
            XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
            foreach (XmlNode node in nodes)
            {
                StateList.Add(node.Attributes["id"].Value, node.Attributes["online"].Value);
            }

            // List rows are named by user id, so a row's name is the key into StateList; rows with
            // no entry keep their current text.
            for (int i = 0; i < VRList.List.childCount; i++)
            {
                if (StateList.Contains(VRList.List.GetChild(i).name))
                { 
                     // Any value other than "0" shows as online.
                     VRList.List.GetChild(i).FindChild("StateText").GetComponent<Text>().text = StateList[VRList.List.GetChild(i).name].ToString() == "0" ? "离线" : "在线";
                }
            }
        }
        StartCoroutine("RefreshState");
    }
	/// <summary>
	/// 上传场景文件
	/// </summary>
    public void UpLoadFileVr()
    {
        // Only the first row whose "Select" toggle is on is used; the search stops there.
        string UserId = string.Empty;
        for (int i = 0; i < VRList.List.childCount; i++)
        {
            if (VRList.List.GetChild(i).FindChild("Select").GetComponent<Toggle>().isOn)
            {
                UserId = VRList.List.GetChild(i).name;
                break;
            }
        }
        // An empty id means no row was selected, so a prompt is shown instead of starting the
        // upload.
        if (UserId != string.Empty)
        {
            StartCoroutine("GetSceneFile", UserId);
            return;
        }
        UguiMessageBox.Show("提示", "请选择推送对象");
    }
    /// <summary>
    /// Walks the children of the model's parent, encodes each floor or placed-tile texture, and
    /// appends one &lt;xml&gt; element per object to content. It then adds the inlay element,
    /// writes paving.xml, and posts everything with the "saveplanvr" action. It yields once per
    /// child so a large scene does not freeze the UI while encoding.
    /// </summary>
    IEnumerator GetSceneFile(string UserId)
    {
        Files.Clear();
        UguiWaitingBox.Show("获取文件...");
        // Yields one frame so the waiting box can draw before the encoding work starts.
        yield return null;
        // The literal word "content" in the template is a marker that the collected elements
        // replace near the end.
        string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><note><scenenumber>" + GlobeClass.OpenSceneName + "</scenenumber>content</note>";
        string content = "\n<version content='4.0'/>";
        //铺贴信息

        Transform Mode3D = ModeStaticClass.ModeClass.transform.parent;
        for (int i = 0; i < Mode3D.childCount; i++)
        {
            string TextureName = string.Empty;
            GameObject child = Mode3D.GetChild(i).gameObject;            
            // Objects on the "House" layer are floor surfaces whose tiling comes from the
            // material; "Pinhua" objects are single placed tiles.
            if (child.layer == LayerMask.NameToLayer("House"))             //地面铺贴信息
            {
                Material tempMaterial = child.GetComponent<MeshRenderer>().material;
                Texture2D tempTexture = (Texture2D)tempMaterial.mainTexture;
                Vector2 tiling = new Vector2(tempMaterial.mainTextureScale.x, tempMaterial.mainTextureScale.y);
                Vector2 offset = new Vector2(tempMaterial.mainTextureOffset.x, tempMaterial.mainTextureOffset.y);
                float angle = tempMaterial.GetFloat("_Angle");
                float openzf = tempMaterial.GetFloat("_OpenZF");
                float openzfcolor = tempMaterial.GetFloat("_OpenZFColor");
                Vector2 zftiling = tempMaterial.GetTextureScale("_ZhuanFeng");
                Vector2 zfoffset = tempMaterial.GetTextureOffset("_ZhuanFeng");
                // -1 in both indices means the surface has no grout entry in HaveZhuanFeng.
                int zfindex = -1;
                int zfcolorindex=-1;
                if (ModeStaticClass.ModeClass.HaveZhuanFeng.Contains(child.name))
                {
                    ZhuanFeng zf = (ZhuanFeng)ModeStaticClass.ModeClass.HaveZhuanFeng[child.name];
                    zfindex = zf.ZhuanFengIndex;
                    zfcolorindex = zf.ColorIndex;
                }
                try
                {
                    // An encoding exception skips only this object; the catch logs it and the loop
                    // goes on to the next child.
                    Byte[] byt = tempTexture.EncodeToJPG();
                   
					if(byt.Length>0)
                    {
						 TextureName = tempTexture.name;
						 if (TextureName == string.Empty)
						 {
                             TextureName = child.name;
						 }
						// Long Chinese category words are swapped for short codes and "@" is
						// stripped. For example, "常规铺贴@01" becomes "cg01.jpg". If the texture has
						// no name, the object's name is used instead.
						TextureName = TextureName.Replace("常规铺贴", "cg").Replace("不规则铺贴", "bgz").Replace("组合铺贴", "zh").Replace("背景墙", "bgq").Replace("腰线","yx").Replace("@",string.Empty)+".jpg";
						if (!Files.Contains(TextureName)) {Files.Add(TextureName, byt);}

						// Vector2.ToString with a format gives "(x, y)" text, for example tiling
						// "(2.0000, 2.0000)".
						content += "\n<xml modename='" + child.name + "' type='zhuan' texturename='" + TextureName + "' tiling='" + tiling.ToString("0.0000") +
							"' offset='" + offset.ToString("0.0000") + "'" + " angle='" + angle.ToString() +
								   "' openzf='" + openzf.ToString() +
								   "' openzfcolor='" + openzfcolor + 
                                   "' zftiling='" + zftiling.ToString("0.0000") +
                                   "' zfoffset='" + zfoffset.ToString("0.0000")+
                                   "' zfindex='" + zfindex.ToString()+
                                   "' zfcolorindex='" + zfcolorindex.ToString()+"'/>";
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.Message);
                }
            }
            else if (child.layer == LayerMask.NameToLayer("Pinhua"))           //单块铺贴信息
            {
                // A placed tile's material is on its "Zhuan" child, while its transform and
                // DragMode settings come from the parent object.
                Material tempMaterial = child.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material;
                Texture2D tempTexture = (Texture2D)tempMaterial.mainTexture;
                Vector3 tempPosition = child.transform.localPosition;
                Vector3 tempRotation = child.transform.localRotation.eulerAngles;
                Vector3 tempScale = child.transform.localScale;
                DragMode DM = child.GetComponent<DragMode>();

                try
                {
                    // RGB24 textures are saved as JPG. ARGB32 and RGBA32 are saved as PNG so their
                    // alpha is kept. Textures in any other format are left out with no element
                    // written.
                    if (tempTexture.format == TextureFormat.RGB24)
                    {
                        Byte[] byt = tempTexture.EncodeToJPG();
						if(byt.Length>0)
                        {
							TextureName = tempTexture.name;
							if (TextureName==string.Empty) {
                            TextureName = child.name;
							}
							TextureName = TextureName.Replace("常规铺贴", "cg").Replace("不规则铺贴", "bgz").Replace("组合铺贴", "zh").Replace("背景墙", "bgq").Replace("腰线","yx").Replace("@",string.Empty)+".jpg";						
							if (!Files.Contains(TextureName)) {Files.Add(TextureName, byt);}
							// Position, rotation and scale are local to the parent. This differs
							// from the inlay element, which writes world values.
							content += "\n<xml modename='" + child.name + "' type='housepinhua' texturename='" + TextureName + "' position='" + tempPosition.ToString("0.0000") +
                                       "' rotation='" + tempRotation.ToString("0.000") + "' scale='" + tempScale.ToString("0.000") +
                                       "' iszhuanfeng='" + DM.IsZhuanFeng + "' zfcolorindex='" + DM.ZFColorIndex.ToString() +
                                       "' zfindex='" + DM.ZFIndex + "' angle='"+DM.Angle+ "' islockposition='" + DM.IsLockPosition + "'/>";
                        }
                    }
                    else if (tempTexture.format == TextureFormat.ARGB32 || tempTexture.format == TextureFormat.RGBA32)
                    {
                        Byte[] byt = tempTexture.EncodeToPNG();
						if(byt.Length>0)
                        {
							TextureName = tempTexture.name;
							if (TextureName==string.Empty) {
                             TextureName = child.name;
							}
							TextureName = TextureName.Replace("常规铺贴", "cg").Replace("不规则铺贴", "bgz").Replace("组合铺贴", "zh").Replace("背景墙", "bgq").Replace("腰线","yx").Replace("@",string.Empty)+".png";
							if (!Files.Contains(TextureName)) {Files.Add(TextureName, byt);}
							content += "\n<xml modename='" + child.name + "' type='housepinhua' texturename='" + TextureName + "' position='" + tempPosition.ToString("0.0000") +
                                       "' rotation='" + tempRotation.ToString("0.000") + "' scale='" + tempScale.ToString("0.000") +
                                       "' iszhuanfeng='" + DM.IsZhuanFeng + "' zfcolorindex='" + DM.ZFColorIndex.ToString() +
                                       "' zfindex='" + DM.ZFIndex + "' angle='" + DM.Angle + "'  islockposition='" + DM.IsLockPosition + "'/>";
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.Message);
                }
            }
            // Yields after every child, whatever its layer.
            yield return null;
        }
       
        // Records the current texture index from TextureController beside the per-object elements.
        content += "\n<xml type='index' value='"+TextureController.UserTexture.Index.ToString() + "'/>";

        // At most one inlay model is exported. Which component and attributes are read depends on
        // its name: "ph01", "ph02" or any other.
        if (PinhuaController.UserController.PinhuaMode != null)        //铺花信息
        { 
            GameObject tempMode = PinhuaController.UserController.PinhuaMode;
            string textureName=string.Empty;
            switch (tempMode.name)
            {
                case "ph01":
                    PinhuaChildPosition pinhua = tempMode.GetComponent<PinhuaChildPosition>();
                    //其他贴图部分
                    string texture1 = string.Empty;
                    // Textures whose names contain "Irregular" or "Default" are skipped; the
                    // others are saved under fixed names such as ZJ.jpg, so their attributes point
                    // to those files.
                    if (IsUseTextrue(pinhua.Zhuanjiao.name))
                    {
						textureName="ZJ.jpg";
						if (!Files.Contains(textureName)) { Files.Add(textureName, pinhua.Zhuanjiao.EncodeToJPG());}
						texture1+=" zhuanjiao='"+textureName+"'";
                    }
                    if (IsUseTextrue(pinhua.Bodaxian.name))
                    {
						textureName="BDX.jpg";
						if (!Files.Contains(textureName)) { Files.Add(textureName, pinhua.Bodaxian.EncodeToJPG());}
						texture1+=" bodaxian='"+textureName+"'";
                    }
					if (IsUseTextrue(pinhua.Huapian.name))
					{
						textureName="HP.jpg";
						if (!Files.Contains(textureName)) { Files.Add(textureName, pinhua.Huapian.EncodeToJPG());}
						texture1+=" huapian='"+textureName+"'";
					}
					//形状部分;
					float angle=pinhua.Angle;
					Vector2 size = new Vector2(pinhua.w, pinhua.h);
					//位置旋转部分
					Vector3 position = tempMode.transform.position;
					// Euler angles are copied one at a time into a fresh vector and written as
					// plain "x,y,z" text, unlike the bracketed format used for tiles.
					float x = tempMode.transform.rotation.eulerAngles.x;
					float y = tempMode.transform.rotation.eulerAngles.y;
					float z = tempMode.transform.rotation.eulerAngles.z;
					Vector3 rotation = new Vector3(x,y,z);
					// Size comes from the component's w and h. The angle has three decimals, and
					// the other numbers use default float formatting.
					content+="\n<xml modename='"+tempMode.name.ToString()+"' type='pinhua' pinhuascale='"+GlobeClass.PinhuaScale().ToString()+"' dazhuancut='"+PinhuaController.UserController.DaZhuanBoDaXian.ToString()+"' zhuanfengindex='"+
						pinhua.ZFIndex.ToString()+"' zhuanfengcolorindex='" + pinhua.ZFColorIndex.ToString()+"'"+texture1 +
                        " size='" + size.x + "," + size.y + 
                        "' position='" + position.x + "," + position.y + "," + position.z +
                        "' rotation='" + rotation.x + "," + rotation.y + "," + rotation.z + "' angle='" + angle.ToString("0.000")+"'/>"; break;

                // Same as "ph01", plus a second border texture saved as BDX2.jpg.
                case "ph02":  
                    Pinhua2ChildPosition pinhua2 = tempMode.GetComponent<Pinhua2ChildPosition>();
                    //其他贴图部分
                    string texture2 = string.Empty;
					if (IsUseTextrue(pinhua2.Zhuanjiao.name))
					{
						textureName="ZJ.jpg";
						if (!Files.Contains(textureName)) { Files.Add(textureName, pinhua2.Zhuanjiao.EncodeToJPG());}
						texture2+=" zhuanjiao='"+textureName+"'";
					}
					if (IsUseTextrue(pinhua2.Bodaxian.name))
					{
						textureName="BDX.jpg";
						if (!Files.Contains(textureName)) { Files.Add(textureName, pinhua2.Bodaxian.EncodeToJPG());}
						texture2+=" bodaxian='"+textureName+"'";
					}
					if (IsUseTextrue(pinhua2.Bodaxian2.name))
					{
						textureName="BDX2.jpg";
						if (!Files.Contains(textureName)) { Files.Add(textureName, pinhua2.Bodaxian2.EncodeToJPG());}
						texture2+=" bodaxian2='"+textureName+"'";
					}
					if (IsUseTextrue(pinhua2.Huapian.name))
					{
						textureName="HP.jpg";
						if (!Files.Contains(textureName)) { Files.Add(textureName, pinhua2.Huapian.EncodeToJPG());}
						texture2+=" huapian='"+textureName+"'";
					}
					//形状部分;
					float angle2=pinhua2.Angle;
					Vector2 size2 = new Vector2(pinhua2.w, pinhua2.h);
					//位置旋转部分
					Vector3 position2 = tempMode.transform.position;
					float x2 = tempMode.transform.rotation.eulerAngles.x;
					float y2 = tempMode.transform.rotation.eulerAngles.y;
					float z2 = tempMode.transform.rotation.eulerAngles.z;
					Vector3 rotation2 = new Vector3(x2,y2,z2);
                    content+="\n<xml modename='"+tempMode.name.ToString()+"' type='pinhua' pinhuascale='"+GlobeClass.PinhuaScale().ToString() + "' dazhuancut='"+PinhuaController.UserController.DaZhuanBoDaXian.ToString()+"' zhuanfengindex='"+
						pinhua2.ZFIndex.ToString()+"' zhuanfengcolorindex='" + pinhua2.ZFColorIndex.ToString()+"'"+texture2 +
                        " size='" + size2.x + "," + size2.y +
                        "' position='" + position2.x + "," + position2.y + "," + position2.z +
                        "' rotation='" + rotation2.x + "," + rotation2.y + "," + rotation2.z + "' angle='" + angle2.ToString("0.000")+"'/>"; break;
                // Any other inlay is a single mesh. Every material using the "Unlit/Texture"
                // shader with a usable texture is saved as PH<j>.jpg, where j is the material
                // slot. For example, slot 2 gives PH2.jpg and the attribute texture-2.
                default: 
					string texture = string.Empty;
					for (int j = 0; j < tempMode.GetComponent<MeshRenderer>().materials.Length; j++)
					{
						if (tempMode.GetComponent<MeshRenderer>().materials[j].shader.name == "Unlit/Texture" && IsUseTextrue(tempMode.GetComponent<MeshRenderer>().materials[j].mainTexture.name))
						{
							textureName="PH"+j.ToString()+".jpg";
							// The texture is passed through GlobeClass.ApplyTextureByTexture
							// before JPG encoding.
							if (!Files.Contains(textureName)) {Files.Add(textureName, GlobeClass.ApplyTextureByTexture(tempMode.GetComponent<MeshRenderer>().materials[j].mainTexture as Texture2D).EncodeToJPG());}
							texture+=" texture-"+j.ToString()+"='"+textureName+"'";
						}
					}
					// A single diameter from PinhuaMonomer is written as the size, not a width and
					// height pair.
					float size3 = tempMode.GetComponent<PinhuaMonomer>().Diameter;
					//位置旋转部分
					Vector3 position3 = tempMode.transform.position;
					float x3 = tempMode.transform.rotation.eulerAngles.x;
					float y3 = tempMode.transform.rotation.eulerAngles.y;
					float z3 = tempMode.transform.rotation.eulerAngles.z;
					Vector3 rotation3 = new Vector3(x3,y3,z3);
				content+="\n<xml modename='"+tempMode.name.ToString()+"' type='pinhua'"+texture + " pinhuascale='"+GlobeClass.PinhuaScale().ToString()+ "' size='" + size3 + "' position='" + position3.x + "," + position3.y + "," + position3.z +
                    "' rotation='" + rotation3.x + "," + rotation3.y + "," + rotation3.z + "'/>"; 
				break;
            }
        }
        // Replace swaps every occurrence of the word "content" in the template string.
        xml = xml.Replace("content", content);

        // The XML description goes into Files as UTF-8 bytes so it is sent in the same multipart
        // form as the textures.
        Files.Add("paving.xml", Encoding.UTF8.GetBytes(xml));
        
        UguiWaitingBox.Show("上传文件中...");    

        WWWForm message = new WWWForm();
        message.AddField("a", "saveplanvr");
        message.AddField("userid", UserId);
        message.AddField("scenename", GlobeClass.OpenSceneName);
		// Index counts only files that were added, so form field names stay numbered "post[0]",
		// "post[1]" and onward with no gaps. A file whose add throws is logged by its name and
		// skipped.
		int Index = 0;
		foreach(DictionaryEntry file in Files)
		{
			try{message.AddBinaryData("post[" + Index.ToString() + "]", (Byte[])file.Value, file.Key.ToString());Index++;}
			catch{Debug.Log(file.Key);}
		}
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
			// "1" means success and "-1" means failure. Any other reply text shows nothing to the
			// user.
			switch(NetworkObject.text)
			{
				case "1":UguiMessageBox.Show("提示", "提交成功！");break;
				case "-1":Debug.Log(NetworkObject.text);UguiMessageBox.Show("提示","提交失败，请重试！");break;
			}
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误，请重试！");
        }
    }
    /// <summary>
    /// Returns false for names containing "Irregular" or "Default", which keeps those textures out
    /// of the upload. Any other name, including an empty one, returns true.
    /// </summary>
    bool IsUseTextrue(string name)
    {
        if (name.Contains("Irregular") || name.Contains("Default"))
        {
            return false;
        }
        return true;
    }

    //选择国家吗
    public void SelectCoutryCode(Text CoutryCodeText)
    {
        // The false argument is passed straight to CoutryCodeController.OpenCoutryCode along with
        // the label to fill.
        CoutryCodeController.OpenCoutryCode(CoutryCodeText, false);
    }
    /// <summary>
    /// 邀请用户
    /// </summary>
    public void AddVRUser()
    {
		// The three input values are read from fixed paths under the VR panel.
		string UserName = UIController.UIObject.VRGameObject.transform.FindChild("VRPanel/AddUser/NameInputField").GetComponent<InputField>().text;
        string UserPhoneNumber = UIController.UIObject.VRGameObject.transform.FindChild("VRPanel/AddUser/PhonenumberInputField").GetComponent<InputField>().text;
        string CoutryCode = UIController.UIObject.VRGameObject.transform.FindChild("VRPanel/AddUser/CoutryCode/Text").GetComponent<Text>().text;
        // Fields are checked in order: name, country code, phone. Only the first missing one is
        // reported.
        if (UserName != string.Empty)      //姓名
        {
            if (CoutryCode != string.Empty)
            {
                if (UserPhoneNumber != string.Empty)  //手机号码
                {
                    StartCoroutine(IaddVRUser(UserName, CoutryCode, UserPhoneNumber));
                }
                else
                {
                    UguiMessageBox.Show("提示", "请输入手机号码");
                }
            }
            else {
                UguiMessageBox.Show("提示", "请选择国家码");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入姓名");
        }
    }
    /// <summary>
    /// Sends the "vr_reg" action under the current user's name. A reply starting with "1" reloads
    /// the list and clears the name and phone fields, and "-1" shows the server's message.
    /// </summary>
    IEnumerator IaddVRUser(string Name, string CoutryCode, string PhoneNumber)
    {
        UguiWaitingBox.Show("添加中...");
        WWWForm message = new WWWForm();
        message.AddField("a", "vr_reg");
        message.AddField("name", Name);
        message.AddField("coutrycode", CoutryCode);
        message.AddField("tel", PhoneNumber);
        message.AddField("username", UserDataHelper.User_Name);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            Debug.Log(UserDataHelper.User_Name);
            // Replies have the form "code*message", for example "-1*some text", where Relust[1] is
            // the message shown to the user.
            string[] Relust = NetworkObject.text.Split('*');
            switch (Relust[0])
            {
                // The country code label is left as it was; only the two text inputs are cleared.
                case "1": StartCoroutine("GetVRList"); UIController.UIObject.VRGameObject.transform.FindChild("VRPanel/AddUser/NameInputField").GetComponent<InputField>().text=string.Empty;
					UIController.UIObject.VRGameObject.transform.FindChild("VRPanel/AddUser/PhonenumberInputField").GetComponent<InputField>().text=string.Empty;
                    break;
                case "-1": UguiMessageBox.Show("提示", Relust[1]); break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误");
        }
    }
    /// <summary>
    /// 重发邀请码
    /// </summary>
    public void ResendMessage()
    {
        // Uses the same first-selected-row rule as UpLoadFileVr.
        string UserId = string.Empty;
        for (int i = 0; i < VRList.List.childCount; i++)
        {
            if (VRList.List.GetChild(i).FindChild("Select").GetComponent<Toggle>().isOn)
            {
                UserId = VRList.List.GetChild(i).name;
                break;
            }
        }
        if (UserId != string.Empty)
        {
            StartCoroutine("IResendMessage",UserId);
        }
        else
        {
            UguiMessageBox.Show("提示", "请选择重发对象");
        }
    }
    /// <summary>
    /// Posts "vr_resend" with the user id. The reply is split on '*' just as in IaddVRUser, and a
    /// code other than "1" or "-1" shows nothing.
    /// </summary>
    IEnumerator IResendMessage(string User_Id)
    {
        UguiWaitingBox.Show("重发中...");
        WWWForm message = new WWWForm();
        message.AddField("a", "vr_resend");
        message.AddField("userid", User_Id);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
          
            string[] Relust = NetworkObject.text.Split('*');
            switch (Relust[0])
            {
                case "1": UguiMessageBox.Show("提示", "邀请码发送成功"); break;
                case "-1": UguiMessageBox.Show("提示", Relust[1]); break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误");
        }
    }
    /// <summary>
    /// 获取被邀请的用户列表
    /// </summary>
    public void GetUserList()
    {
        StartCoroutine("GetVRList");
    }
    IEnumerator GetVRList()
    {
		// The loading indicator covers only the request and is hidden before the reply is parsed.
		LoadUI.SetActive(true);
        WWWForm message = new WWWForm();
        message.AddField("a", "vrlist");
        message.AddField("username", UserDataHelper.User_Name);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
		LoadUI.SetActive(false);
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDataDocument XDT = new XmlDataDocument();
            XDT.LoadXml(NetworkObject.text);
            XmlNodeList nodes = XDT.SelectSingleNode("note").ChildNodes;
            ArrayList users = new ArrayList();
            foreach (XmlNode node in nodes)
            {
                // Each child of "note" must carry id, name, tel, password and online attributes;
                // online "0" becomes the offline label and any other value the online one.
                users.Add(new VRUserItem(node.Attributes["id"].Value, node.Attributes["name"].Value, node.Attributes["tel"].Value, node.Attributes["password"].Value, node.Attributes["online"].Value == "0" ? "离线" : "在线"));
            }
            // The parsed users replace the list. Its rows are then named by user id, which
            // RefreshState and the selection loops rely on.
            VRList.SetItems(users);

            // Starts the 30-second state polling only after a successful load. Each call to
            // GetVRList starts another polling chain, and StopCoroutine in CloseVRList stops them
            // all by name.
            StartCoroutine("RefreshState");
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误");
        }
    }
    public void CloseVRList()
    {
        // Stopping polling before clearing the rows means no pending refresh writes to the list
        // after it is emptied.
        StopCoroutine("RefreshState");
        VRList.ClearItems();
    }
}
