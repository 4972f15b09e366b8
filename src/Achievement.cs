/*
 * Tracks and displays one achievement that is tied to a single player statistic. CustomAwake keeps
 * the tracker text as a format template, subscribes CheckAchievement to the statistics change
 * event and draws the starting progress. Each later change redraws the bar and the text, and
 * unlocks the achievement once the statistic reaches conditionLimit. Unlocking recolours the image
 * and reports the ID to Trophies. Unless the unlock is quiet, it then shows a popup outside the
 * main menu, or records the ID and saves when in the menu.
 */
using GameJolt.API;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Achievement : MonoBehaviour {


    private bool isUnlocked;
    [Header("Unique ID for every achievement. You find the ID on GameJolt")]
    [SerializeField]
    private int id;

    public StatType conditionStat;
    public float conditionLimit;

    public Color unlockedColor;

    public Image achievementImage;
    public Text progressTracker;
    public Image content;

    private string baseString;

    private string mainMenuName = "MainMenu";
   
    public int ID {
        get { return id; }
    }

    public void CustomAwake() {

        // The original text becomes a format template that receives the capped progress and the
        // limit as arguments 0 and 1, so it must be read before the first TrackerText overwrites
        // it.
        baseString = progressTracker.text;

        PlayerStatistics.instance.StatisticsChanged += CheckAchievement;

        ChangeValues( );

    }

    public void CheckAchievement() {
        ChangeValues( );
        if ( !isUnlocked && HasMetRequirements( ) ) {
            EarnAchievement( );
        }
    }

    public void EarnAchievement( bool aQuiet = false ) {

        isUnlocked = true;

        achievementImage.color = unlockedColor;

        Trophies.Unlock(ID);

        if ( !aQuiet ) {
            if ( SceneManager.GetActiveScene( ).name != mainMenuName )
                AchievementManager.instance.AchievementPopup( gameObject );
            else {
                // In the menu, AchievementPopup is skipped, and that is where the ID would
                // otherwise be added, so it is added and saved here.
                AchievementManager.instance.UnlockedAchievements.Add( ID );
                SaveGame.Save( );
            }
        }
    }

    private bool HasMetRequirements() {

        return ( PlayerStatistics.instance.GetStat( conditionStat ) >= conditionLimit );

    }

    private void ChangeValues() {
        float value;
        PlayerStatistics.instance.Stats.TryGetValue( conditionStat, out value );
        HandleBar( value );
        TrackerText ( value );
    }

    private void TrackerText(float aValue) {
        // Once unlocked, progress shows the limit; otherwise it is capped there, e.g. value 12
        // with limit 10 shows 10 of 10.
        progressTracker.text = string.Format( baseString, Mathf.Min( isUnlocked ? conditionLimit : aValue, conditionLimit ), conditionLimit );
    }

    private void HandleBar( float aValue ) {
        content.fillAmount = MapProgressBetweenFillAmount( Mathf.Min( isUnlocked ? conditionLimit : aValue, conditionLimit ) );
    }

    private float MapProgressBetweenFillAmount(float aValue) {
        return aValue / conditionLimit; 
    }

}
