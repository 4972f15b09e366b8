using UnityEngine;


public class InShopMarker : MonoBehaviour {

    private PlayerMovement pm;
    private Canvas canvas;
    public GameObject inShopUIGO;
    public bool lookAtCamera = true;

    private void Start() {
        pm = GetComponentInParent<PlayerMovement>();
    }


    private void Update() {
        if (pm) {
            if (pm.isInUI) {
                if (!inShopUIGO.activeSelf) {
                    inShopUIGO.SetActive(true);
                }
            } else {
                if (inShopUIGO.activeSelf) {
                    inShopUIGO.SetActive(false);
                }
            }
        }

        if (lookAtCamera) {
            transform.LookAt(Camera.main.transform);
        }
    }

}
