/*
 * Destroys its object Timer seconds after Start, 0.02 by default.
 */
using UnityEngine;

public class MuzzleTime : MonoBehaviour {

	public float Timer = 0.02f;


	void Start () {
		Destroy (this.gameObject, Timer);
	}

}
