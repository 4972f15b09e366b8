/*
 * Each frame, shows this Text only while the local player's health object has a SpeedBuff child,
 * optionally formatting the remaining buff time into the label's original text.
 */
using UnityEngine;
using UnityEngine.UI;
public class SpeedBuffUI : MonoBehaviour
{
    Text text;
    [HideInInspector]
    public string baseString = string.Empty;
    public bool showSeconds;

    void Start()
    {
        text = GetComponent<Text>();
        // The authored label text becomes the format string for later updates.
        baseString = text.text;
    }

    void Update()
    {
        if (!PHelp.instance)
            return;

        SpeedBuff sb = PHelp.localHealth.GetComponentInChildren<SpeedBuff>();
        if (sb)
        {
            if (!text.enabled)
                text.enabled = true;
            if (showSeconds)
            {
                // The remaining time goes into the {0} slot with one decimal, so 4.26 shows as
                // 4.3.
                text.text = string.Format(this.baseString, sb.buffLeft.ToString("0.0"));
            }
            else
            {
                text.text = this.baseString;
            }
        }
        else
        {
            if (text.enabled)
                text.enabled = false;
        }
    }
}
