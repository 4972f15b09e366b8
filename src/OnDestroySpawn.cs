/*
 * On destruction, spawns one random prefab at this position, except while the application is
 * quitting.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnDestroySpawn : MonoBehaviour {

	public List<GameObject> prefabs;
	private bool isQuiting;

	public void OnApplicationQuit(){
		isQuiting = true;
	}

	public void OnDestroy(){
		if (!isQuiting && prefabs.Count > 0) {
			// The integer Random.Range excludes Count, so any index up to Count-1 can be picked.
			GameObject go = Instantiate (prefabs [Random.Range (0, prefabs.Count)]);
			go.transform.position = this.transform.position;
		}
	}
}
