/*
 * Shows the main menu object and makes it interactable on startup. After each scene load, it keeps
 * the menu only when the active scene is named MainMenu, and hides and disables it otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ActivateMainMenu : MonoBehaviour 
{
	public GameObject mainMenu;

	void Awake()
	{
		mainMenu.SetActive(true);
		mainMenu.GetComponent<CanvasGroup>().interactable = true;
	}

	public void OnLevelWasLoaded(int level)
	{
		 if(SceneManager.GetActiveScene().name != "MainMenu")
		{
			mainMenu.GetComponent<CanvasGroup>().interactable = false;
			mainMenu.SetActive(false);
		}
		else
		{
			mainMenu.SetActive(true);
			mainMenu.GetComponent<CanvasGroup>().interactable = true;
		}
	}
}
