/*
 * Uses the Text's initial content as a format string and, once a PHelp instance exists, fills {0}
 * with the nights-survived count each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class NightsSurvivedUI : MonoBehaviour {

	[HideInInspector]
	public string baseString = string.Empty;
	private Text text;

	void Start()
	{
		text = GetComponent<Text>();
		baseString = text.text;
	}

	void Update()
	{
		if( !PHelp.instance)
			return;

		text.text = string.Format(baseString, DayNightEffects.instance.nightsSurvived);
	}
}
