/*
 * Moves one shared tooltip object to a given position and shows it, or hides it.
 */
using UnityEngine;

public class ToolTipManager : MonoBehaviour {

	public GameObject tooltip;

	public void ShowTooltip(Vector2 aSlotPosition)
	{
	
		tooltip.transform.position = aSlotPosition;
		tooltip.SetActive(true);
	}
	
	public void CloseTooltip()
	{
		tooltip.SetActive(false);
	} 
}
