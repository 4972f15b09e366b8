/*
 * At start, plays one random clip from clips on the required AudioSource; with an empty list the
 * source is left untouched.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]

public class RandomSound : MonoBehaviour {

	public List<AudioClip> clips = new List<AudioClip>();

	// Use this for initialization
	void Start () {
        if(clips.Count > 0)
        {
            AudioSource aud = GetComponent<AudioSource>();
            aud.Stop();
            // The integer Random.Range excludes its upper bound, so the index stays valid.
            aud.clip = clips[Random.Range(0, clips.Count)];
            aud.Play();
        }
	}
}
