/*
 * Offsets the object once at start: x and z each shift by a random amount in [-dropRange,
 * dropRange] and y rises by plusHeight, e.g. dropRange 1 moves it up to one unit along each
 * horizontal axis.
 */
using UnityEngine;

public class CoinDelay : MonoBehaviour{
    public float spawnDelay;
    public float lastSpawnDivider;
    public float dropRange;
    public float plusHeight = 0.3f;


    void Start () {
        RandomizePosition( );
    }
    
      
    void RandomizePosition() {

        var currentPosition = transform.position;

        var newPosition = new Vector3(currentPosition.x + Random.Range(-dropRange, dropRange), 
                                    currentPosition.y + plusHeight, 
                                    currentPosition.z + Random.Range(-dropRange, dropRange));

        transform.position = newPosition;
    }

}
