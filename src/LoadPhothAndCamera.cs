using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ElicitIce;

public class LoadPhothAndCamera : MonoBehaviour {

	public Toggle CutButton;
	public ImagePickerData data;
	ImagePicker ImagePickerObject;

	//打开相册
	public void OpenPhotos_Click (GameObject btn) {
		// Only the second character of the permission string is checked; "1" grants the feature.
		if(UserDataHelper.Permissions.Substring(1,1) == "1"){
			LoadTextureForImagePicker();
		}else{
			UguiMessageBox.Show("提示","您的账号没有该功能权限，是否获取权限？",UguiMessageButtonStyle.OkAndCanel,(Ubtn)=>{
				if(Ubtn == UguiMessageButton.Ok){
					Application.OpenURL(GlobeClass.UpdateUrl);
				}
			});
		}
	}

	//打开相机
	public void OpenCamera_Click () {
		if(UserDataHelper.Permissions.Substring(1,1) == "1"){
			LoadTextureForCamera();
		}else{
			UguiMessageBox.Show("提示","您的账号没有该功能权限，是否获取权限？",UguiMessageButtonStyle.OkAndCanel,(Ubtn)=>{
				if(Ubtn == UguiMessageButton.Ok){
					Application.OpenURL(GlobeClass.UpdateUrl);
				}
			});
		}
	}



	// Use this for initialization
	void Start () {
		// The picker component is added at Start, so the load methods need Start to have run.
		ImagePickerObject = gameObject.AddComponent<ImagePicker>();
	}
	
	//打开相册加载图片
	public void LoadTextureForImagePicker(){
		// Gallery picks are capped at 1024x768 by the picker and saved under the "brinodor"
		// subfolder.
		data = new ImagePickerData ();			
		data.loadImage = null;
		data.fileName = null;
		data.bestFit = true;
		data.showCamera = false;
		data.useDefault = false;
		data.fileSubDir = "brinodor";
		data.maxWidth = 1024;
		data.maxHeight = 768;
		ImagePickerObject.StartImagePicker(data, this.gameObject, new ImageResultFunc(this.ImagePickerCallback));
	}

	public void ImagePickerCallback(string result){
		StartCoroutine(LoadImage(result));
	}

	IEnumerator LoadImage(string result){
		if (!string.IsNullOrEmpty (result)) {
			// The returned path is read as a local file URL.
			WWW loadtexture = new WWW ("file://" + result);
			yield return loadtexture;
			// Each read of texture makes a new texture, so it is read once and the settings stay on it.
			Texture2D Photo = string.IsNullOrEmpty (loadtexture.error) ? loadtexture.texture : null;
			loadtexture.Dispose ();
			if (Photo != null) {
				Photo.anisoLevel = 16;
				Photo.filterMode = FilterMode.Trilinear;
				// Switching the cut toggle on brings up the cropping panel for the new photo.
				CutButton.isOn = true;
				CutController.IsFromPhoto = true;
				CutController.UserCut.GetProduct (Photo);
				Resources.UnloadUnusedAssets ();
			}
		}
	}

	//打开相机加载图片
	public void LoadTextureForCamera(){
		data = new ImagePickerData ();			
		data.bestFit = true;
		data.showCamera = true;
		data.useDefault = true;
		data.fileName = null;
		data.fileSubDir = null;
		data.maxWidth = 1024;
		data.maxHeight = 768;
		data.mode = 1;
		ImagePickerObject.StartImagePicker(data, this.gameObject, new ImageResultFunc(this.ImageCameraCallback));
	}

	public void ImageCameraCallback(string result){
		StartCoroutine(LoadImageByCamera(result));
	}

	IEnumerator LoadImageByCamera(string result){
		if (!string.IsNullOrEmpty (result)) {
			UguiWaitingBox.Show("图片加载中...");
			WWW loadtexture = new WWW ("file://" + result);
			yield return loadtexture;
			if(string.IsNullOrEmpty (loadtexture.error) && loadtexture.texture != null){
				int theight = 0;
				int twidth = 0;  
				int width = loadtexture.texture.width;
				int height = loadtexture.texture.height;
				// Landscape is capped at 1024 wide and other shapes at 768 tall, keeping the
				// aspect ratio. For example 2048x1536 becomes 1024x768, and 1000x2000 becomes
				// 384x768.
				if(width > height){
					if(width > 1024){
						twidth = 1024;
						theight = (Mathf.FloorToInt(1024f*height/width));
					}else{
						twidth = width;
						theight = height;
					}
				}else if(width < height){
					if(height > 768){
						twidth = Mathf.FloorToInt(768f*width/height);
						theight = 768;
					}else{
						twidth = width;
						theight = height;
					}
				}else{
					if(height > 768){
						twidth = 768;
						theight = 768;
					}else{
						twidth = width;
						theight = height;
					}
				}

				Texture2D Photo = GlobeClass.ApplyTextureByScale(loadtexture.texture,twidth,theight);	
				Photo.anisoLevel = 16;
				Photo.filterMode = FilterMode.Trilinear;
				CutButton.isOn = true;
				CutController.IsFromPhoto = true;
				CutController.UserCut.GetProduct(Photo);
				Resources.UnloadUnusedAssets();
			}
			// The WWW is disposed and the wait box closed whether or not loading succeeded.
			loadtexture.Dispose ();
			UguiWaitingBox.Close ();
		}
	}
}
