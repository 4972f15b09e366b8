/*
 * Loads a configured scene asynchronously on click. On wake, it destroys the object named by
 * lobbyManagerName when the active scene's build index matches the configured menu scene's.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneClick : MonoBehaviour {

	public string levelName = "NetworkLobbyTest";
	public string mainMenuName = "Maps/Menu";
	public string lobbyManagerName = "LobbyManager_Dev";

	public void OnClicked()
	{
		SceneManager.LoadSceneAsync(levelName);		
	}

	public void Awake()
	{
		int loadedLevel = SceneManager.GetSceneByName(mainMenuName).buildIndex;
		if(SceneManager.GetActiveScene().buildIndex == loadedLevel)
		{
			Destroy(GameObject.Find(lobbyManagerName));
		}
	}
}
