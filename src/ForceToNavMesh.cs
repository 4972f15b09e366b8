using UnityEngine;

public class ForceToNavMesh : MonoBehaviour 
{
	float maxDist = 3f;
	void Update ()
	{
		NavMeshHit hit;
		// Samples within 3 units across all areas (mask -1) every frame and moves onto the hit.
		if (NavMesh.SamplePosition(transform.position, out hit, this.maxDist, -1))
			transform.position = hit.position;
	}
}
