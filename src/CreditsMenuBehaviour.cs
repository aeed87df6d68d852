/*
 * Each time the credits menu is enabled, fills its text with the credits string, replacing
 * "@version" with the game version, and sets the scrollbar to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsMenuBehaviour : MonoBehaviour
{
    public Text textContainer;
    public Scrollbar scrollbar;
    private bool firstUpdate = true;

    void Update()
    {
        // The scrollbar is also set once on the first Update. firstUpdate never becomes true
        // again, so later enables rely only on OnEnable.
        if (firstUpdate)
        {
            firstUpdate = false;
            scrollbar.value = 1.0f;
        }
    }

    void OnEnable()
    {
        scrollbar.value = 1.0f;
        textContainer.text = string.Format("\n{0}\n", StringsManager.GetStringValue(StringsEnum.creditsText)).Replace("@version", EpisodeManager.GameVersion);
    }
}
