using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the power-up list's title while the local player carries any buff.
/// </summary>
public class BuffListUI : MonoBehaviour {

    public Text titleText;

    void Update() {
        bool hasBuff = false;
        if (PHelp.instance) {
            GameObject player = PHelp.localInventory.gameObject;
            hasBuff = player.GetComponent<SpeedBuff>() || player.GetComponent<FireRateBuff>()
                || player.GetComponent<InstakillBuff>() || player.GetComponent<DistractBuff>();
        }
        if (titleText.enabled != hasBuff) {
            titleText.enabled = hasBuff;
        }
    }
}
