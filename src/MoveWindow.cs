/*
 * Makes a UI panel draggable. Drag start records the pointer and the panel's anchored position,
 * and each drag event places the panel at that position plus the pointer's total offset.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveWindow : MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler{

	public bool dragging;
	public RectTransform windowPanel;
	public Vector2 startPoint,currentPoint,distance,startPos;

	#region IBeginDragHandler implementation

	public void OnBeginDrag (PointerEventData eventData)
	{
		startPoint = eventData.position;
		startPos = windowPanel.GetComponent<RectTransform> ().anchoredPosition;
		dragging = true;
	}

	#endregion

	#region IDragHandler implementation

	public void OnDrag (PointerEventData eventData)
	{
		currentPoint = eventData.position;
		// The offset is measured from the drag start, not the previous event; a 30-unit move right
		// gives startPos plus (30, 0).
		distance = currentPoint - startPoint;

		windowPanel.GetComponent<RectTransform>().anchoredPosition = startPos + distance;
	}

	#endregion

	#region IEndDragHandler implementation

	public void OnEndDrag (PointerEventData eventData)
	{
		dragging = false;
	}

	#endregion

}
