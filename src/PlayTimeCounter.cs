/*
 * Editor-only label showing whole seconds since the level loaded; in builds Start deactivates the
 * object, so Update never reads the unset text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayTimeCounter : MonoBehaviour
{
    Text text;
    
    void Start()
    {
        if (!Application.isEditor)
        {
            gameObject.SetActive(false);
            return;
        }

        text = GetComponent<Text>();
    }
    void Update()
    {
        text.text = string.Format("Time: {0}", (int)Time.timeSinceLevelLoad);
    }
}
