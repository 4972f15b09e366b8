using System;
using UnityEngine;
using UnityEngine.UI;


public class HealthUI : MonoBehaviour {

    [HideInInspector]
    public PlayerHealth ph;
    public Image content;
    private CanvasGroup cg;
    [Range(0f, 1f)]
    public float otherPlayerAlpha = 0.4f;

    void Start () {
        ph = GetComponentInParent<PlayerHealth>();
        cg = GetComponent<CanvasGroup>();
        if (ph) {
            cg.alpha = ph.isLocalPlayer ? 1f : otherPlayerAlpha;
        }
    }


    void Update () {
        if (!ph) {
            return;
        }
        HandleBar();
       
    }


    private void HandleBar() {
        content.fillAmount = MapHealthBetweenFillAmount(ph.health, ph.maxHealth);
    }


    private float MapHealthBetweenFillAmount(float aCurrentHP, float aMaximumHP) {
        return aCurrentHP / aMaximumHP;
    }
}
