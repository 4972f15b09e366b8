/*
 * Mirrors the enabled state of the buff list's title text. While shown for the local player, it
 * fades the text from its start colour to transparent over one second, then snaps back and
 * repeats.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpUI : MonoBehaviour 
{

	private Text text;
	private Color startColor;
	private float lerpTime;
	private BuffListUI blu;

	void Start()
	{
		text = GetComponent<Text>();
		startColor = text.color;
		blu = FindObjectOfType<BuffListUI>();

		// Deactivates itself on non-local players; this requires a PHelp on a parent.
		if(!GetComponentInParent<PHelp>().isLocalPlayer)
		{
			gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if(blu && blu.titleText)
		{
			if(blu.titleText.enabled != text.enabled)
			{
				text.enabled = blu.titleText.enabled;
			}
		}

		if(text.enabled && PHelp.instance && PHelp.instance.isLocalPlayer)
		{
			lerpTime += Time.deltaTime;
			text.color = Color.Lerp(startColor, new Color(0f, 0f, 0f, 0f), lerpTime);
			if(lerpTime >= 1f)
			{
				lerpTime = 0f;
			}
		}
		else
		{
			lerpTime = 0f;
		}
	}
}
