using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the local player's shooting towers, so no more than maxTowers stand at once.
/// </summary>
public class TowerCounter : MonoBehaviour {

    public static TowerCounter instance;
    public int maxTowers = 3;

    [HideInInspector]
    public List<TowerScript> towers = new List<TowerScript>();

    void Awake() {
        instance = this;
    }

    public bool CanBuild() {
        towers.RemoveAll(a => a == null);
        return towers.Count < maxTowers;
    }
}
