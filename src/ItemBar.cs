/*
 * Keeps the item bar's child buttons in step with the local player's items. Awake gathers the
 * buttons, and Start passes every SkillBarItem under PHelp.instance to AddSkillBarItem, then
 * re-activates items whose weapon is already equipped. Update enables the buttons only while a
 * local player exists and is not in a UI, moves the selection with the scroll wheel, and keeps a
 * lone item equipped. ItemBarButton.Activate reports back through OnItemSelect, which sets
 * lastIndex, the reference point for scrolling.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemBar : MonoBehaviour {

	public static ItemBar instance;

	[HideInInspector]
	public List<SkillBarItem> items = new List<SkillBarItem>();

	[HideInInspector]
	public List<ItemBarButton> buttons = new List<ItemBarButton>();

	[HideInInspector]
	public int lastIndex = -1;

	void Awake(){
		
		instance = this;
		// Passing true includes inactive children; the list order is the slot order that scrolling
		// and EquipFirst use.
		buttons = new List<ItemBarButton> (GetComponentsInChildren<ItemBarButton> (true));

	}


	void Start () {
		
		if (!PHelp.instance) {
			return;
		}

		List<SkillBarItem> res = new List<SkillBarItem>(PHelp.instance.GetComponentsInChildren<SkillBarItem>());

		res.ForEach ( (a) => {
			this.AddSkillBarItem(a);
		});

		for(int i = 0; i < buttons.Count; i++){
			if (!!buttons [i] && !!buttons[i].sbi && !!buttons[i].sbi.weapon && buttons[i].sbi.weapon.isEquiped) {
				buttons [i].sbi.Activate ();
			}
		}

	}

	public bool AddSkillBarItem(SkillBarItem sbi){

		// index is the button already holding an item with this itemName; lastEmptyIndex is the
		// first button holding neither an item nor stacked copies.
		int index = buttons.FindIndex ((a) => {
			return a.sbi != null && a.sbi.itemName == sbi.itemName;
		});
		int lastEmptyIndex = buttons.FindIndex ((a) => {
			return a.sbi == null && (a.sameSbis == null || a.sameSbis.Count == 0);
		});

		// A new name fills the first free button, a known non-weapon name stacks onto its button,
		// and a repeated weapon is refused.
		if (index == -1) {
			if (lastEmptyIndex != -1) {
				buttons[lastEmptyIndex].SetItem (sbi);
			}
			else {
				Debug.Log ("no empty slot for weapon");
			}
		} else {
			if (sbi.isWeapon) {
				Debug.Log("it is weapon and not a building, can not buy multiple of it");
			}
			else {
				buttons [index].SetItem (sbi);
			}
		}

		return false;
	}

	void OnItemSelect(ItemBarButton itb){
		lastIndex = buttons.IndexOf (itb);
	}


	public void EquipFirst(){
		if(buttons.Count > 0){
			buttons [0].Activate ();
		}
	}

	public void BuildingUsed(SkillBarItem _sbi){
		if (!!PHelp.instance && PHelp.instance.isLocalPlayer) {
			buttons.ForEach ((a) => {
				a.BuildingUsed (_sbi);
			});
		}
	}

	void Update(){

		if (!PHelp.instance || (!!PHelp.localMovement && PHelp.localMovement.isInUI)) {
			buttons.ForEach ((a) => {
				a.enabled = false;
			});
		} else {
			buttons.ForEach ((a) => {
				a.enabled = true;
			});

			float wheel = Input.GetAxis ("Mouse ScrollWheel");

			// With lastIndex 2 and items at 0, 1 and 4, scrolling up activates 4 and scrolling
			// down activates 1; there is no wrap at either end.
			if (wheel > 0) {
				for(int i = 0; i < buttons.Count; i++){
					if (i > lastIndex && !!buttons [i].sbi) {
						buttons [i].Activate ();
						break;
					}
				}
			}else if(wheel < 0){
				for(int i = buttons.Count-1; i >= 0; i--){
					if (i < lastIndex && !!buttons [i].sbi) {
						buttons [i].Activate ();
						break;
					}
				}
			}
		}

		// Destroyed Unity objects compare equal to null, so they are dropped here; i only advances
		// when nothing was removed.
		for(int i = 0; i < items.Count; ){
			if(items[i] == null){
				items.RemoveAt (i);
			}else{
				i++;
			}
		}

		List<ItemBarButton> activeButtons = buttons.FindAll ((a) => {
			return a.sbi != null;
		});

		// When exactly one button holds an item, it is re-activated whenever its weapon is not
		// equipped.
		if (activeButtons.Count == 1 && !activeButtons[0].sbi.weapon.isEquiped) {
			activeButtons [0].Activate ();
		}
	
	}

}
