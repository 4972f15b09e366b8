/*
 * Opens url with the platform's handler when OpenTheURL is called.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour {

	public string url = string.Empty;

	public void OpenTheURL () {
		Application.OpenURL (url);
	}
}
