using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A character selection toggle; its prefab is spawned for the player when the game starts.
/// </summary>
public class CharacterToggle : Toggle {

    public GameObject characterPrefab;
}
