/*
 * Singleton helper that reports whether a screen point hits any UI. One overload raycasts only the
 * given canvas at a given position. The other raycasts every raycaster of the current EventSystem
 * at the mouse position and returns false when there is no EventSystem. Any hit counts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;
public class IPointerOverUI 
{
	private static IPointerOverUI instance = new IPointerOverUI ();
	public static IPointerOverUI Instance{get{ return instance;}}
	/// <summary>
	/// The canvas needs a GraphicRaycaster, and screenPosition is in screen pixels.
	/// </summary>
	public bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
	{
		PointerEventData eventDataCurrentPosition = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
		eventDataCurrentPosition.position = screenPosition;
		
		GraphicRaycaster uiRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();
		List<RaycastResult> results = new List<RaycastResult>();
		uiRaycaster.Raycast(eventDataCurrentPosition, results);
		
		return results.Count > 0;
	}
	public bool IsPointerOverUIObject()
	{
		if(EventSystem.current != null)
		{
			PointerEventData eventDataCurrentPosition = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
			// The mouse position's z component is dropped.
			eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
			List<RaycastResult> results = new List<RaycastResult>();
			UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition,results);
			return results.Count > 0;
		}
		return false;
	}
	
	
}
