using UnityEngine;

/// <summary>
/// Marks the intro, which IntroSkipper hides after the first load.
/// </summary>
public class SkipIntro : MonoBehaviour {
}
