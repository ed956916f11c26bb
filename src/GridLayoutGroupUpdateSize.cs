/*
 * Resizes a RectTransform every frame to its GridLayoutGroup's preferred width and height, but
 * never below the size it had at Start. Start records that size as the minimum and applies the
 * preferred size. Update grows each dimension when the preferred value exceeds the minimum and
 * otherwise falls back to the minimum.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridLayoutGroupUpdateSize : MonoBehaviour {

	/// <summary>
	/// The last applied size, which Update compares against.
	/// </summary>
	private float Width;
	private float Height;
	private float MinWidth;
	private float MinHeight;
	void Start () {
		MinWidth = GetComponent<RectTransform>().sizeDelta.x;
		MinHeight = GetComponent<RectTransform>().sizeDelta.y;
		Width = GetComponent<GridLayoutGroup>().preferredWidth;
		Height = GetComponent<GridLayoutGroup>().preferredHeight;
		GetComponent<RectTransform>().sizeDelta = new Vector2(Width,Height);
	}
	
	void Update () {
		if(GetComponent<GridLayoutGroup>().preferredWidth != Width && GetComponent<GridLayoutGroup>().preferredWidth > MinWidth)
		{
			Width = GetComponent<GridLayoutGroup>().preferredWidth;
			GetComponent<RectTransform>().sizeDelta = new Vector2(Width,Height);
		}
		else
			GetComponent<RectTransform>().sizeDelta = new Vector2(MinWidth,Height);
		if(GetComponent<GridLayoutGroup>().preferredHeight > MinHeight)
		{
			Height = GetComponent<GridLayoutGroup>().preferredHeight;
			GetComponent<RectTransform>().sizeDelta = new Vector2(Width,Height);
		}
		else 
			GetComponent<RectTransform>().sizeDelta = new Vector2(Width,MinHeight);
	}

}
