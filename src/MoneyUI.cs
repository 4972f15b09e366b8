/*
 * A money label that counts its displayed value toward the local inventory's money, using the
 * label's original text as the format string.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyUI : MonoBehaviour {

	Text text;
	int displayMoney = 0;

	[HideInInspector]
	public string baseString = string.Empty;

	[Header("Standard at 3, higher numbers -> faster animation")]
	public int animationTickJump = 3;

	void Start(){
		text = GetComponent<Text> ();
		baseString = text.text;
		displayMoney = 0;
	}

	void Update () {
		if (!PHelp.instance) {
			return;
		}

		UpdateAnimation ();	
	}

	void UpdateAnimation(){

        int target = PHelp.localInventory.GetMoney();

        // Each frame moves at most animationTickJump toward the target, clamped so it never
        // overshoots: with a start of 0, a target of 10 and a step of 3, it shows 3, 6, 9, 10.
        if (target < displayMoney) {
			displayMoney = System.Math.Max (target, displayMoney - animationTickJump);
		} else {
			displayMoney = System.Math.Min (target, displayMoney + animationTickJump);
		}

		text.text = string.Format (baseString, displayMoney);
	}

}
