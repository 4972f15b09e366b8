using UnityEngine;
using UnityEngine.UI;


public class HpBar : MonoBehaviour {

    public GameObject hpBarGo;
    public Image hpBar;
    public IHealth health;
    public bool lookAtCamera = true;

    private void Awake() {
        hpBarGo.SetActive(false);
    }


    void Update () {

        if (lookAtCamera) {
            transform.LookAt(Camera.main.transform);
            var eulerAngles = transform.eulerAngles;
            if (eulerAngles != Vector3.zero) {
                eulerAngles = Vector3.zero;
                transform.eulerAngles = eulerAngles;
            }
        }
 
        if (!health) {
            health = GetComponentInParent<IHealth>();
            return;
        }

        if (health.health >= health.maxHealth) {
            if (hpBarGo && hpBarGo.activeSelf) {
                hpBarGo.SetActive(false);
            }
            return;
        }
        hpBarGo.SetActive(true);

        if (health && hpBar) {
            hpBar.fillAmount = health.health / health.maxHealth;
        }
	}
}
