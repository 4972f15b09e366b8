/*
 * Finds the ToolTipManager on this object or a parent, shows its tooltip at this object's position
 * when the pointer enters, and hides it when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TooltipManagerButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler 
{
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		gameObject.GetComponentInParent<ToolTipManager>().ShowTooltip(gameObject.transform.position);
	}


	public void OnPointerExit (PointerEventData eventData)
	{
		gameObject.GetComponentInParent<ToolTipManager>().CloseTooltip();
	}
}
