/*
 * Keeps one persistent achievement panel across scenes, collects every Achievement under the
 * sub-areas and loads saved progress at startup. Awake runs CustomAwake on the achievements before
 * SaveGame.Load, so each one has already subscribed and stored its template when the restored data
 * triggers checks. An unlock during play creates a fading popup copy, records the ID and saves.
 * Each frame, the panel toggles on key input. In the game scene this is limited to daytime with a
 * local player, and the panel is forced closed at night.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class AchievementManager : MonoBehaviour {


    private CanvasGroup achievementCanvasGroup;

    public KeyCode openKey;
    public KeyCode openKey2;

    public int inGameSceneIndex = 2;

    public static AchievementManager instance = null;

    public GameObject popUpManager;
    public GameObject[] subAchievementAreas;
    private string firstAchievementArea = "SurvivalAchievementArea";

    private List<Achievement> achievements;

    private List<int> unlockedAchievements;

    private AudioSource source;

    public List<int> UnlockedAchievements {
        get { return unlockedAchievements; }
        set { unlockedAchievements = value;
               // Assigning a list replays unlocks quietly, so saved IDs recolour achievements
               // without popups or another save; achievements must already be collected.
               foreach ( Achievement a in achievements ) {
                    if (unlockedAchievements.Contains(a.ID)) {
                        a.EarnAchievement(true);
                    }               
             }
           }
    }

    void Awake() {

       if ( instance == null ) {
            instance = this;
       }
       else {
            // A duplicate created on scene reload removes itself, and leaves the kept statistics and
            // achievements alone.
            Destroy( gameObject );
            return;
       }

        DontDestroyOnLoad( gameObject );

        achievementCanvasGroup = gameObject.GetComponentInChildren<CanvasGroup>( );

        source = gameObject.GetComponent<AudioSource>( );

            // Runs before the unlocked list exists, before sub-areas are hidden below and before
            // loading.
            BroadcastMessage( "CustomAwake" );

        unlockedAchievements = new List<int>();

        achievements = new List<Achievement>();

        foreach ( GameObject go in subAchievementAreas ) {
                achievements.AddRange( go.transform.GetComponentsInChildren<Achievement>( ) );
            // Achievements are collected while each area is still active; afterwards only the area
            // named by firstAchievementArea stays visible.
            if ( go.name != firstAchievementArea )
                go.SetActive( false );           
            }

           // Loading comes last, so restored statistics notify achievements that are already
           // subscribed.
           SaveGame.Load();

    }   

    void Update() {


        #region TogglePanelUpdates

        TogglePanelUpdate( );


        #endregion

    }
   
    public void AchievementPopup ( GameObject aGameObject ) {
        // The popup is a copy of the achievement's object, so the panel entry itself stays in
        // place; the copy is parented without keeping its world position.
        var popup = Instantiate( aGameObject );
        UnlockedAchievements.Add( popup.GetComponent<Achievement>( ).ID );
        popup.transform.SetParent( popUpManager.transform, false );

        PopupLifeCycle( popup, 0f, 3f );

        SaveGame.Save();
    }

    private void PopupLifeCycle ( GameObject aGameObject, float aTargetAlpha, float aDuration ) {
        
        source.Play();
        StartCoroutine( FadeTo( aGameObject, aTargetAlpha, aDuration ) );
        // Destroyed half a second after the fade should end, e.g. at 3.5 s for the 3 s fade.
        Destroy( aGameObject, aDuration + 0.5f);

    }

    IEnumerator FadeTo( GameObject aGameObject, float aTargetAlpha, float aDuration ) {

        var canvasGroup = aGameObject.GetComponent<CanvasGroup>();
        float alpha = canvasGroup.alpha;

        // t grows by frame time over duration, e.g. 3 s at 60 fps adds about 0.0056 per frame; the
        // loop stops just before t reaches 1.
        for ( float t = 0f; t < 1; t += Time.deltaTime / aDuration ) {

            float newAlpha = Mathf.Lerp( alpha, aTargetAlpha, t );

            canvasGroup.alpha = newAlpha;

            yield return null;
        }
    }

    private void TogglePanelUpdate() {

        TogglePanelInput( );
        TogglePanelNight( );

    }

    private void ToggleVisibility() {

        // Open means alpha exactly 1; any other value counts as closed and the panel gets opened.
        if ( achievementCanvasGroup.alpha == 1 ) {
            achievementCanvasGroup.alpha = 0;
            achievementCanvasGroup.interactable = false;
            achievementCanvasGroup.blocksRaycasts = false;
        }
        else {
            achievementCanvasGroup.alpha = 1;
            achievementCanvasGroup.interactable = true;
            achievementCanvasGroup.blocksRaycasts = true;
        }

    }

    private bool IsInUI() {

        if ( achievementCanvasGroup.alpha == 1 )
            return true;

        return false;
    }

    private void TogglePanelInput() {

        if ( SceneManager.GetActiveScene( ).buildIndex == inGameSceneIndex) {

            // By operator precedence this reads (openKey with player and daytime) or openKey2; the
            // inner check then puts the same player and daytime gate on both keys.
            if ( Input.GetKeyDown( openKey ) && PHelp.localMovement && DayNightEffects.instance.isDayCurrently
                 || Input.GetKeyDown( openKey2 ) ) {
                if ( PHelp.localMovement && DayNightEffects.instance.isDayCurrently ) {
                    ToggleVisibility( );
                    // Passes the resulting open state to the local player's movement component.
                    PHelp.localMovement.CmdIsInUI( IsInUI( ) );          
                } 
                
            }

        }
        else {
            if ( Input.GetKeyDown( openKey ) || Input.GetKeyDown(openKey2))
                ToggleVisibility( );
        }

    }

    private void TogglePanelNight() {

        // Closes an open panel once it is night in any scene with a DayNightEffects instance; the
        // alpha check keeps ToggleVisibility from opening a closed panel.
        if ( DayNightEffects.instance && !DayNightEffects.instance.isDayCurrently 
             && achievementCanvasGroup.alpha != 0) 
            {
                ToggleVisibility( );
                PHelp.localMovement.CmdIsInUI( false );    
        }

    }

}
