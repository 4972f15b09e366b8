using UnityEngine;

public class LockRotation : MonoBehaviour {

	public float lockValueX;
	public float lockValueY;
	public float lockValueZ;
	
	// Update is called once per frame
	void Update () 
	{
		// Sets the world rotation each frame, so parent rotation does not carry over.
		transform.rotation = Quaternion.Euler(lockValueX, lockValueY, lockValueZ);
	}
}
