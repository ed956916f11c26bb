/*
 * Keeps the crop frame inside the area of this object's RectTransform. It clamps the frame's
 * anchored position to ±(area size − frame size)/2, e.g. area 300 and frame 150 allow x from −75
 * to 75. Nothing moves while the cropper has no texture.
 */
using UnityEngine;
using UnityEngine.UI;


public class CutRectMove : MonoBehaviour {
	public RectTransform CutRect;
	private Vector2 Size;
	private float x;
	private float y;

	public void ChangeValue() {
		if(CutController.UserCut.Product.GetComponent<RawImage>().texture != null){
			Size = GetComponent<RectTransform>().sizeDelta;
			x = CutRect.anchoredPosition.x;
			y = CutRect.anchoredPosition.y;
			if(CutRect.anchoredPosition.x > (Size.x - CutRect.sizeDelta.x)/2 ){
				x = (Size.x - CutRect.sizeDelta.x)/2;
			}
			if(CutRect.anchoredPosition.x < -(Size.x - CutRect.sizeDelta.x)/2 ){
				x = -(Size.x - CutRect.sizeDelta.x)/2;
			}
			if(CutRect.anchoredPosition.y > (Size.y - CutRect.sizeDelta.y)/2 ){
				y = (Size.y - CutRect.sizeDelta.y)/2;
			}
			if(CutRect.anchoredPosition.y < -(Size.y - CutRect.sizeDelta.y)/2 ){
				y = -(Size.y - CutRect.sizeDelta.y)/2;
			}
			CutRect.anchoredPosition = new Vector2(x,y);
		}
	}
}
