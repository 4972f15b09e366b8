using UnityEngine;

/// <summary>
/// Holds the game-over panel, hidden until every player has lost.
/// </summary>
public class GameOverCanvas : MonoBehaviour {

    public static GameOverCanvas instance;
    public GameObject gameOverPanel;

    void Awake() {
        instance = this;
    }

    public void Show() {
        gameOverPanel.SetActive(true);
    }
}
