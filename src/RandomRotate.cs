/*
 * Rolls the object once at start by a random local Z angle between minRot and maxRot.
 */
using UnityEngine;

public class RandomRotate : MonoBehaviour {

    public float minRot = -10, maxRot = 10;
	// Use this for initialization
	void Start () {
        transform.Rotate(0, 0, Random.Range(minRot, maxRot));
	}
}
