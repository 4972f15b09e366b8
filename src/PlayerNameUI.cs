/*
 * Name label that starts hidden, copies playerName from the parent PHelp every frame once one is
 * found, and is shown when OnCharacterSelected is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerNameUI : MonoBehaviour {
    PHelp phelp;
    Text nameText;
	// Use this for initialization
	void Start () {
        phelp = GetComponentInParent<PHelp>();
        nameText = GetComponent<Text>();
        nameText.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
        if (!phelp)
        {
            phelp = GetComponentInParent<PHelp>();
        }
        else
        {
            nameText.text = phelp.playerName;
        }
	}

    void OnCharacterSelected()
    {
        nameText.enabled = true;
    }
}
