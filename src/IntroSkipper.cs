using UnityEngine;
using UnityEngine.SceneManagement;


public class IntroSkipper : MonoBehaviour {

    public static IntroSkipper instance;
    public bool skipIntro = false;

    private void OnEnable() {
        DontDestroyOnLoad(gameObject);
        DoSkipIntro();
    }


    private void Start() {
        if (instance && instance != this) {
            Destroy(gameObject);
            return;
        }

        if (!instance) {
            SceneManager.sceneLoaded += SceneManager_sceneLoaded;
        }
        instance = this;
    }


    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode) {
        DontDestroyOnLoad(gameObject);
        DoSkipIntro();
    }


    private void DoSkipIntro() {
        if (!skipIntro) {
            skipIntro = true;

            return;
        }
        var skip = FindObjectOfType<SkipIntro>();
        if (skip) {
            skip.gameObject.SetActive(false);
        }
    }




}
