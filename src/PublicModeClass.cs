/*
 * Sets up render targets for three preview cameras, sized relative to a 768-pixel-high screen. The
 * antialiasing is 4 on taller screens and 2 otherwise. At 1080 high the scale is 1.40625, giving
 * 140x140, 562x421 and 492x492 targets. Each Awake overwrites UserMode, so the last instance to
 * wake is the one reachable.
 */
using UnityEngine;

public class PublicModeClass : MonoBehaviour {
	public static PublicModeClass UserMode;
	public Transform CombinationCamera;
	public Transform ZhuanjiaoCamera;
	public Transform BodaxianCamera;
	public Transform ConventionCamera;
	public Transform IrregularCamera;
	public Transform PinhuaObject;
	public Camera PinhuaCamera;

	// Use this for initialization
	void Awake () {
		UserMode = this;
		float CameraWHScale = Screen.height/768f;
		int AntialShow = 2;
		if(CameraWHScale > 1) {
			AntialShow = 4;
		}
//		异形铺贴专角界面纹理设置
		ZhuanjiaoCamera.GetComponent<Camera>().targetTexture = new RenderTexture(Mathf.FloorToInt(100*CameraWHScale),Mathf.FloorToInt(100*CameraWHScale),24,RenderTextureFormat.ARGB32);
		ZhuanjiaoCamera.GetComponent<Camera>().targetTexture.antiAliasing = AntialShow;
		ZhuanjiaoCamera.GetComponent<Camera>().targetTexture.filterMode = FilterMode.Trilinear;
//		异形铺贴波打边界面纹理设置
		BodaxianCamera.GetComponent<Camera>().targetTexture = new RenderTexture(Mathf.FloorToInt(400*CameraWHScale),Mathf.FloorToInt(300*CameraWHScale),24,RenderTextureFormat.ARGB32);
		BodaxianCamera.GetComponent<Camera>().targetTexture.antiAliasing = AntialShow;
		BodaxianCamera.GetComponent<Camera>().targetTexture.filterMode = FilterMode.Trilinear;

//		异形铺贴拼花界面纹理设置
		PinhuaCamera.targetTexture = new RenderTexture(Mathf.FloorToInt(350 * CameraWHScale),Mathf.FloorToInt(350 * CameraWHScale),24,RenderTextureFormat.ARGB32);
		PinhuaCamera.targetTexture.antiAliasing = AntialShow;
		PinhuaCamera.targetTexture.filterMode = FilterMode.Trilinear;
	}
}
