using UnityEngine;

public class LookAtCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Turning is skipped within 1 unit. Needs a camera tagged MainCamera.
		if (Vector3.Distance (Camera.main.transform.position, this.transform.position) > 1) {
			this.transform.LookAt (Camera.main.transform.position);
		}
	
	}
}
