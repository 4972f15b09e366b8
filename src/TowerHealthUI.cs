/*
 * Fills a bar image with the parent tower's health fraction each frame. When lookAtCamera is set,
 * it turns toward the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerHealthUI : MonoBehaviour 
{
	public TowerScript ts;
	
	public Image content;
	[Range(0f, 1f)]
	public float otherPlayerAlpha = 0.4f;
	public bool lookAtCamera = true;
	// Use this for initialization
	void Start () 
	{
		ts = GetComponentInParent<TowerScript>();
	}

	// Update is called once per frame
	void Update () 
	{
		if(!ts)
			return;

		HandleBar();
		if(lookAtCamera)
		{
			transform.LookAt(Camera.main.transform);
			Vector3 euler = transform.eulerAngles;
			// Any rotation LookAt produces is then reset to zero euler angles, so the bar ends up
			// aligned with world axes.
			if(euler != Vector3.zero)
			{
				euler = Vector3.zero;
				transform.eulerAngles = euler;
			}
		}
	}


	void HandleBar()
	{
		// Health divided by max health; with 50 of 200 the bar is a quarter full.
		content.fillAmount = MapHealthBetweenFillAmount(ts.health, ts.maxHealth);
	}

	float MapHealthBetweenFillAmount(float aCurrentHP, float aMaximumHP)
	{
		return  aCurrentHP / aMaximumHP;
	}
}
