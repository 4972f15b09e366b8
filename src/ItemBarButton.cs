/*
 * Represents one slot of the item bar. sbi is the shown item, and sameSbis holds stacked copies of
 * a non-weapon item with the same name. SetItem fills the slot, and BuildingUsed consumes one copy
 * and promotes the next. Each frame, Update polls the hotkey, colours the background by equip
 * state, shows the ammo or the stack count, and hides the slot once sbi is gone. Activate blocks
 * non-passive buildings when TowerCounter.CanBuild fails and otherwise notifies
 * ItemBar.OnItemSelect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemBarButton : MonoBehaviour {

	[HideInInspector]
	public List<SkillBarItem> sameSbis = new List<SkillBarItem>();

	Image thisImg;
	public Color activeColor;
	public Color inactiveColor;

	CanvasGroup cg;
	public SkillBarItem sbi;
	public Image itemImage;
	public KeyCode hotkey;
	public Text hotkeyText;
	public Text ammoCountText;



	/// <summary>
	/// A weapon only enters an empty slot. For a non-weapon, the first copy becomes sbi and is also
	/// added to sameSbis, so two same-named objects give a count of 2.
	/// </summary>
	public void SetItem(SkillBarItem _sbi){
		
		if (_sbi.isWeapon) {
			if (!!sbi) {
				Debug.Log ("weapon is already assigned in this slot and it is not a building");
				return;
			} else {
				sbi = _sbi;
			}
		} else {
			if (sameSbis.Contains (_sbi)) {
				return;
			}
			if (!sbi) {
				sbi = _sbi;
			}
			if (sbi.itemName == _sbi.itemName) {
				sameSbis.Add (_sbi);
			}

		}

		if (sbi) {
			Show ();
		} else {
			Hide ();
		}
	}

	/// <summary>
	/// sameSbis is left as is here; Update clears it on the next frame because sbi is then null.
	/// </summary>
	public void ClearItem(){
		cg.alpha = 0;
		thisImg.color = inactiveColor;
		itemImage.sprite = null;
		sbi = null;
	}


	/// <summary>
	/// Show and Hide rely on cg and thisImg, which are cached here.
	/// </summary>
	void Awake(){
		thisImg = GetComponent<Image> ();
		cg = GetComponent<CanvasGroup> ();
		cg.alpha = 0;
		thisImg.color = inactiveColor;
		itemImage.sprite = null;
	}

	void Start () {
		
	}


	/// <summary>
	/// Every button receives this call, but only the one holding the same item name reacts. It
	/// removes the used copy, prunes destroyed copies, and then shows the first remaining copy or
	/// hides.
	/// </summary>
	public void BuildingUsed(SkillBarItem _sbi){
		if (!!sbi && sbi.itemName == _sbi.itemName) {
			sbi = null;
			sameSbis.Remove (_sbi);
			for(int i = 0; i < sameSbis.Count; ){
				if(sameSbis[i] == null){
					sameSbis.RemoveAt (i);
				}else{
					i++;
				}
			}
			if (sameSbis.Count > 0) {
				sbi = sameSbis [0];
				Show ();
			} else {
				Hide ();
			}
		}
	}


	void Hide(){
		cg.alpha = 0;
		thisImg.color = inactiveColor;
		itemImage.sprite = null;
	}

	void Show(){
		cg.alpha = 1;
		// The inactive colour is only initial; Update recolours the slot every frame from the
		// weapon's equip state.
		thisImg.color = inactiveColor;
		itemImage.sprite = sbi.icon;
	}

	void Update () {
		
		if (!!sbi) {

			if (Input.GetKeyDown (hotkey)) {
				Activate ();
			}

			thisImg.color = sbi.weapon.isEquiped ? activeColor : inactiveColor;

			if (sbi.isWeapon) {
				// Infinite ammo shows only the magazine; otherwise reserve and magazine are
				// summed, e.g. 30 plus 7 shows 37.
				if(sbi.weapon.isInfiniteAmmo){
					ammoCountText.text = sbi.weapon.currentMagazine.ToString();
				}else{
					ammoCountText.text = (sbi.weapon.currentAmmo + sbi.weapon.currentMagazine).ToString ();
				}
			} else {
				for(int i = 0; i < sameSbis.Count; ){
					if(sameSbis[i] == null){
						sameSbis.RemoveAt (i);
					}else{
						i++;
					}
				}
				ammoCountText.text = sameSbis.Count.ToString ();
			}
				
			hotkeyText.text = KeyCodeToString (hotkey);

		} else {
			// Once the item is gone, its stacked copies are discarded and the slot is hidden.
			if (sameSbis.Count > 0) {
				sameSbis.Clear ();
			}
			sbi = null;
			Hide ();
		}
	}

	public void Activate(){
		if (!!sbi) {

			bool canBuild = true;

			// Only a non-passive non-weapon item is gated, and only when a TowerCounter exists.
			if(!!sbi.weapon && !sbi.weapon.isPassive && !sbi.isWeapon && !!TowerCounter.instance && !TowerCounter.instance.CanBuild()){
				canBuild = false;
			}

			if (canBuild) {
				sbi.Activate();

				// DontRequireReceiver means no error occurs when no ancestor handles OnItemSelect.
				SendMessageUpwards ("OnItemSelect", this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Top-row and keypad digits both show the bare digit; any other key shows its enum name, e.g.
	/// Q.
	/// </summary>
	string KeyCodeToString(KeyCode key)
	{
		string res = string.Empty;

		switch (key) {
		case KeyCode.Keypad0:
			res = "0"; break;
		case KeyCode.Keypad1:
			res = "1"; break;
		case KeyCode.Keypad2:
			res = "2"; break;
		case KeyCode.Keypad3:
			res = "3"; break;
		case KeyCode.Keypad4:
			res = "4"; break;
		case KeyCode.Keypad5:
			res = "5"; break;
		case KeyCode.Keypad6:
			res = "6"; break;
		case KeyCode.Keypad7:
			res = "7"; break;
		case KeyCode.Keypad8:
			res = "8"; break;
		case KeyCode.Keypad9:
			res = "9"; break;
		case KeyCode.Alpha0:
			res = "0"; break;
		case KeyCode.Alpha1:
			res = "1"; break;
		case KeyCode.Alpha2:
			res = "2"; break;
		case KeyCode.Alpha3:
			res = "3"; break;
		case KeyCode.Alpha4:
			res = "4"; break;
		case KeyCode.Alpha5:
			res = "5"; break;
		case KeyCode.Alpha6:
			res = "6"; break;
		case KeyCode.Alpha7:
			res = "7"; break;
		case KeyCode.Alpha8:
			res = "8"; break;
		case KeyCode.Alpha9:
			res = "9"; break;
		default:
			res = key.ToString ();
			break;
		}

		return res;
	}

}
