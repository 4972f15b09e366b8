using UnityEngine;

/// <summary>
/// A place a player starts at; taken once a player stands on it.
/// </summary>
public class PlayerSpawnPoint : MonoBehaviour {

    public bool hasPlayer;
}
