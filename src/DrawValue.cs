/*
 * Floating number popup: it shows value rounded to an integer, rises at speed units per second,
 * and fades toward transparent over the given number of seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrawValue : MonoBehaviour
{
    public float value;
    TextMesh valueText;
    public float speed = 3;
    public float seconds = 3;

	// Use this for initialization
	void Start ()
    {
        valueText = gameObject.GetComponent<TextMesh>();
        // RoundToInt rounds halves to even, so 2.5 shows 2.
        valueText.text = Mathf.RoundToInt(value).ToString();
        StartCoroutine(FadeTo(gameObject, 0.0f, seconds));
        // The extra half second lets the fade finish before the object is destroyed.
        Destroy(gameObject, seconds+0.5f);
    }

    // Update is called once per frame
    void Update ()
    {
        transform.position += Vector3.up * speed *Time.deltaTime;
	}
    IEnumerator FadeTo(GameObject aGameObject, float aTargetAlpha, float aDuration)
    {
        float alpha = valueText.color.a;

        // t grows by the share of the duration that each frame uses; with seconds set to 3 at 60
        // fps, it reaches 1 after about 180 frames.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aDuration)
        {
            float newAlpha = Mathf.Lerp(alpha, aTargetAlpha, t);
            valueText.color = new Color(valueText.color.r, valueText.color.g, valueText.color.b, newAlpha);
            yield return null;
        }
    }
}
