using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent player that switches between menu and in-game music depending on the scene's build
/// index.
/// </summary>
public class BackgroundMusicManager : MonoBehaviour
{
    public AudioClip menuBackgroundAudio;
    public AudioClip inGameBackgroundAudio;
    public static BackgroundMusicManager instance;

    public int inGameSceneIndex=2; //has to be the same as the index of the scene in the build settings

    private AudioSource audioSource;

    void Awake () {

        audioSource = ( instance ? instance.gameObject : gameObject ).GetComponent<AudioSource>( );
  
        //Switch audio according to Scene
        if ( SceneManager.GetActiveScene().buildIndex == inGameSceneIndex ) {
            changeClip( inGameBackgroundAudio );
        }
        else if ( audioSource.clip != menuBackgroundAudio ) {
            changeClip( menuBackgroundAudio );
        }
                
        DontDestroyOnLoad( gameObject ); //Keeps the script on throughout all scenes

        // On a duplicate, the clip switch above plays on the surviving instance's source before the
        // duplicate removes itself.
        if (instance != null && instance != this) {

            Destroy(this.gameObject);
        }
        else { instance = this; }

    }

    void changeClip(AudioClip aClip) {

        audioSource.Stop();
        audioSource.clip = aClip;
        audioSource.Play();

    }
}
