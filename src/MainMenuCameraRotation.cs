/*
 * Aims at the target's starting position once, then orbits that fixed point about the downward
 * axis, turning speed degrees per second.
 */
using UnityEngine;

public class MainMenuCameraRotation : MonoBehaviour 
{
	public Transform target;
	public float speed;
	private Vector3 point;
	

	private void Start()
	{
		// The point is captured only once, so later movement of the target is not followed.
		point = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
		transform.LookAt(point);
	}
	
	private void Update()
	{
		transform.RotateAround(point, new Vector3(0.0f, -1.0f, 0.0f), Time.deltaTime * speed);
	}
}
