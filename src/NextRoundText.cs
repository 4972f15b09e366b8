/*
 * Shows the rounded wait until the next round while it is day, and drives the animator's isDay
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextRoundText : MonoBehaviour {

	Text text;
	Animator anim;
	string baseText = string.Empty;

	void Start () {
		anim = GetComponent<Animator> ();
		text = GetComponent<Text> ();
		baseText = text.text;
	}
	
	void Update () {
		if (DayNightEffects.instance.isDayCurrently) {
			text.text = string.Format (baseText, Mathf.RoundToInt(DayNightEffects.instance.waitTillNextRound));	
		} 

		// The flag follows the remaining wait, not isDayCurrently.
		anim.SetBool ("isDay", DayNightEffects.instance.waitTillNextRound > 0);
	}
}
