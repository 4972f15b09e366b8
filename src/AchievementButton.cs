/*
 * Switches the achievement scroll area to one sub-area: a click hides every child of the object
 * named AchievementMask, shows leadingToArea and makes its RectTransform the ScrollRect content,
 * using references Start looked up.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementButton : MonoBehaviour {


    private GameObject achievementArea;
    public GameObject leadingToArea;

    private RectTransform leadingToAreaRectTransform;

    private ScrollRect achievementAreaScrollRect;

    void Start() {

        achievementArea = GameObject.Find("AchievementMask");
        leadingToAreaRectTransform = leadingToArea.GetComponent<RectTransform>();

        achievementAreaScrollRect = achievementArea.GetComponent<ScrollRect>( );

    }

    public void OnClick() {

        foreach ( Transform o in achievementArea.transform ) {

            o.gameObject.SetActive( false );
        }

        leadingToArea.SetActive( true );

        achievementAreaScrollRect.content = leadingToAreaRectTransform;
    }
   
}
