using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;


public class IsCharaterSelected : MonoBehaviour {

    Button button;
    [HideInInspector]
    public List<CharacterToggle> charToggles = new List<CharacterToggle>();

    public static IsCharaterSelected instance;

    void Start () {
        instance = this;
        button = GetComponent<Button>();
        charToggles = new List<CharacterToggle>(FindObjectsOfType<CharacterToggle>());
	}
	
	void Update () {
        button.interactable = charToggles.Exists(a => a.isOn);
        
    }

    public void StartGame () {
        var t = charToggles.Find(a => a.isOn);
        if (!t) {
            // hmm no toggle is on...
            return;
        }
        Analytics.CustomEvent("CharacterSelection", new Dictionary<string, object> { { "Selected character", t.characterPrefab.name } });
        transform.root.gameObject.SetActive(false);
        AddCharacterModel.instance.CmdSetCharacter(t.characterPrefab.name);
    }



}
