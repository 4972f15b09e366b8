/*
 * Displays the parent enemy's health as rounded "current/max" text, but only when running in the
 * editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHpText : MonoBehaviour {

    public Text text;
    EnemyHealth eh;
    
	// Use this for initialization
	void Start () {
		if(!Application.isEditor) {
            // Deactivating stops Update from running, so the unassigned eh is never read outside
            // the editor.
            gameObject.SetActive(false);
            return;
        }
        eh=GetComponentInParent<EnemyHealth>();
        if(!text) {
            text=GetComponentInChildren<Text>(true);
        }
	}
	
	// Update is called once per frame
	void Update () {
        text.text=string.Format("{0}/{1}",Mathf.RoundToInt(eh.health), Mathf.RoundToInt( eh.maxHealth));
	}
}
