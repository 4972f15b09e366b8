/*
 * Each frame, copies inspector values into the fog height density, two directional light
 * intensities, campfire scale and light range, and the global fog colour, skipping any unassigned
 * reference. isDayCurrently is read once from the Animator's Day bool at start.
 */
using UnityEngine;

public class MenuFog : MonoBehaviour 
{
	public static DayNightEffects instance;

	public UnityStandardAssets.ImageEffects.GlobalFog globalFog;
	public Light dayDirectionalLight;
	public Light nightDirectionalLight;
	public Color fogColor;
	public Transform campfireEffect;
	public Light campfireLight;
	
		
	public float globalFogDensity = 1.57f;
	public float dayLightIntensity = 0.2f;
	public float nightLightIntensity = 1.77f;
	public float campfireYScale = 1f;
	public float campfireRange = 1f;
	public bool isDayCurrently;
	
	void Start()
	{
		isDayCurrently = GetComponent<Animator>().GetBool("Day");
	}
	
	void Update()
	{
		if(globalFog)
		{
			globalFog.heightDensity = globalFogDensity;
		}
		if(dayDirectionalLight)
		{
			dayDirectionalLight.intensity = dayLightIntensity;
		}
		if(nightDirectionalLight)
		{
			nightDirectionalLight.intensity = nightLightIntensity;
		}	
		if(campfireEffect)
		{
			// Applied uniformly on all three axes.
			campfireEffect.localScale = campfireYScale * Vector3.one;
		}
		if(campfireLight)
		{
			campfireLight.range = campfireRange;
		}
		RenderSettings.fogColor = fogColor;
	}
}
