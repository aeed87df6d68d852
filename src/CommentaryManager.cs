using System.Collections;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Shows one commentary line on its Text at a time and clears it after a delay or when the owning
/// behaviour asks.
/// </summary>
public class CommentaryManager : BaseManager
{
    private static MonoBehaviour lastBehaviour = null;


    #region Getters

    public static bool IsCommentaryDisplayed
    {
        get;
        private set;
    }

    private static CommentaryManager Instance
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


    /// <summary>
    /// With waitLag 0 the text stays until cleared; a positive waitLag clears it after that many
    /// seconds.
    /// </summary>
    public static void ShowCommentary(MonoBehaviour behaviour, string text, float waitLag = 0)
    {
        lastBehaviour = behaviour;
        Instance.StartCoroutine(ShowCommentaryRoutine(text, waitLag));
    }

    public static void ShowCommentary(MonoBehaviour behaviour, StringsEnum text, float waitLag = 0)
    {
        lastBehaviour = behaviour;
        Instance.StartCoroutine(ShowCommentaryRoutine(StringsManager.GetStringValue(text), waitLag));
    }

    public static void ClearCommentary(MonoBehaviour behaviour, float waitLag = 0)
    {
        // A background button can always clear; other behaviours only clear the commentary they
        // last showed. Either way it is the commentary shown now that is cleared.
        if (behaviour is BackgroundButtonBehaviour || lastBehaviour == behaviour)
        {
            Instance.StartCoroutine(ClearCommentaryRoutine(waitLag, lastBehaviour));
        }
    }

    public static void ClearCommentary(float waitLag = 0)
    {
        Instance.StartCoroutine(ClearCommentaryRoutine(waitLag));
    }

    public static void ForceClearCommentary()
    {
        TextComponent.text = string.Empty;
    }

    private static IEnumerator ShowCommentaryRoutine(string textToShow, float waitLag)
    {
        // Waits until IsCommentaryDisplayed is false before overwriting the current text.
        while (IsCommentaryDisplayed)
        {
            yield return null;
        }

        TextComponent.text = textToShow;
        if (waitLag > 0)
        {
            Instance.StartCoroutine(ClearCommentaryRoutine(waitLag, lastBehaviour));
        }
    }

    private static IEnumerator ClearCommentaryRoutine(float waitLag, MonoBehaviour behaviour = null)
    {
        if (waitLag > 0)
        {
            yield return new WaitForSeconds(waitLag);
        }

        // Another behaviour may have shown new text during the wait, so the text is only cleared
        // if no owner is recorded or the owner passed in still holds it.
        if (lastBehaviour == null || (behaviour != null && behaviour == lastBehaviour))
        {
            lastBehaviour = null;
            TextComponent.text = string.Empty;
        }
    }

    void Awake()
    {
        Instance = this;
        TextComponent = GetComponent<Text>();
        TextComponent.text = string.Empty;
    }

    /// <summary>
    /// Statics are only reset if they still point to this object, so a newer instance that already
    /// registered is kept.
    /// </summary>
    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }

        if (TextComponent == GetComponent<Text>())
        {
            TextComponent = null;
        }
    }
}
