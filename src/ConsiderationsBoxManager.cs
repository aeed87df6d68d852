/*
 * Shows one considerations text box: Awake stores this object and its Text in static properties,
 * registers itself as the shared box and hides it, so it stays hidden until a static ShowText call
 * fills the text and activates it.
 */
using UnityEngine;
using UnityEngine.UI;


public class ConsiderationsBoxManager : ConsiderationsManager
{
    public Text text;


    #region Getters

    private static GameObject ConsiderationsBoxObject
    {
        get;
        set;
    }

    private static Text TextComponent
    {
        get;
        set;
    }

    #endregion Getters


    public static void ShowText(string textToShow)
    {
        TextComponent.text = textToShow;
        ConsiderationsBoxObject.SetActive(true);
    }

    public static void ShowText(StringsEnum textToShow)
    {
        ShowText(StringsManager.GetStringValue(textToShow));
    }

    void Awake()
    {
        ConsiderationsBoxObject = gameObject;
        ConsiderationsManager.ConsiderationsBox = this;

        TextComponent = text;

        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // Each reference is cleared only if it still points to this instance, so destroying an
        // older box keeps a newer one's registration.
        if (ConsiderationsBoxObject == gameObject)
        {
            ConsiderationsBoxObject = null;
        }

        if (ConsiderationsBox == this)
        {
            ConsiderationsBox = null;
        }

        if (TextComponent == text)
        {
            TextComponent = null;
        }
    }
}
