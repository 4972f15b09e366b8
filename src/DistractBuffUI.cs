/*
 * Shows the Text only while the local player's object holds a DistractBuff. The Text's starting
 * content becomes a format string for the remaining time.
 */
using UnityEngine;
using UnityEngine.UI;

public class DistractBuffUI : MonoBehaviour
{
    Text text;
    [HideInInspector]public string baseString = string.Empty;
    public bool showSeconds = false;
    // Use this for initialization
    void Start ()
    {
        text = GetComponent<Text>();
        baseString = text.text;
    }

    // Update is called once per frame
    void Update ()
    {
        // Nothing changes until PHelp.instance exists.
        if (!PHelp.instance)
            return;
        DistractBuff buff = PHelp.localHealth.GetComponentInChildren<DistractBuff>();
        if (buff)
        {
            // Writes enabled only when it has to change.
            if (!text.enabled)
                text.enabled = true;
            if (showSeconds)
                text.text = string.Format(baseString, buff.buffLeft.ToString("0.0"));
            else
                text.text = baseString;
        }
        else
        {
            if (text.enabled)
                text.enabled = false;
        }
    }
}
