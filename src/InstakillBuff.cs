using System.Collections.Generic;
using UnityEngine;


public class InstakillBuff : MonoBehaviour {

    private PlayerMovement movement;
    public float buffTime = 5f;
    public float buffLeft = 0f;
    private float startTime;

    private List<FiringMechanism_InGame> weapons = new List<FiringMechanism_InGame>();
    private List<bool> baseBools = new List<bool>();

    void Start () {
        movement = GetComponentInParent<PlayerMovement>();
        if (movement) {
            weapons =
               new List<FiringMechanism_InGame>(movement.GetComponentsInChildren<FiringMechanism_InGame>());
            weapons.ForEach
                (a => {
                    baseBools.Add(a.instakill);
                });
            startTime = Time.time;
            if (PlayerStatistics.instance) {
                PlayerStatistics.instance.UpdateTotalNumberOfPowerUps();
            }
        } else {
            Destroy(this);
        }
	}
	
	void Update () {
        if (startTime + buffTime < Time.time) {
            for (int i = 0; i < weapons.Count; i++) {
                weapons[i].instakill = baseBools[i];
            }
            Destroy(this);
        } else {
            weapons.ForEach
                (a => {
                    a.instakill = true;
                });
            buffLeft = startTime + buffTime - Time.time;
        }
    }
}
