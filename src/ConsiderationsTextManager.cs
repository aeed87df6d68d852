/*
 * Shows a timed remark beside a button. Each remark sits under a parent tagged
 * "considerationTexts" whose first child is a background and whose second child carries this
 * component. ShowText removes other remarks for the same button, sets text and colour, makes the
 * text follow the button, starts a timer that destroys the parent, and fits the background around
 * the text. HideText and HideAll destroy remarks at once, stopping the timer first.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;


public class ConsiderationsTextManager : ConsiderationsManager
{
    #region Getters

    private RectTransform TransformComponent
    {
        get;
        set;
    }

    private Text TextComponent
    {
        get;
        set;
    }

    private Coroutine Routine
    {
        get;
        set;
    }

    private StringsEnum TargetButton
    {
        get;
        set;
    }

    private RectTransform BackgroundTransform
    {
        get;
        set;
    }

    #endregion Getters


    public static void HideAll()
    {
        // FindGameObjectsWithTag returns only active objects, so inactive remarks are left alone.
        GameObject[] considerationsTexts = GameObject.FindGameObjectsWithTag("considerationTexts");
        foreach (GameObject considerationText in considerationsTexts)
        {
            if (considerationText != null)
            {
                considerationText.transform.GetChild(1).GetComponent<ConsiderationsTextManager>().HideText();
            }
        }
    }

    public void ShowText(string textToShow, StringsEnum targetButton, Color textColor, string waitLag)
    {
        GameObject[] considerationsTexts = GameObject.FindGameObjectsWithTag("considerationTexts");
        bool areTheSame = true;
        foreach (GameObject considerationText in considerationsTexts)
        {
            // The check skips this remark's own parent, so only other remarks for the same button
            // are destroyed.
            if (targetButton == considerationText.transform.GetChild(1).GetComponent<ConsiderationsTextManager>().TargetButton && considerationText != transform.parent.gameObject)
            {
                considerationText.transform.GetChild(1).GetComponent<ConsiderationsTextManager>().HideText();
            }
        }

        if (areTheSame)
        {
            TargetButton = targetButton;
            TextComponent.text = textToShow;
            TextComponent.color = textColor;

            DialogueTextBehaviour followBehaviour = GetComponent<DialogueTextBehaviour>();
            followBehaviour.FollowTransform(GetButton(targetButton));
            followBehaviour.enabled = true;

            // Showing the remark again starts its timed hide afresh.
            if (Routine != null)
            {
                StopCoroutine(Routine);
            }
            // A null waitLag gives 2 seconds; any other string must parse as a float, with a point
            // as its decimal separator, or this throws.
            Routine = StartCoroutine(HideConsiderationsRoutine(waitLag == null ? 2.0f : float.Parse(waitLag, CultureInfo.InvariantCulture)));

            // Forces a layout pass so position and size are read after the new text is applied;
            // the background gets a 10-unit margin, so 200 by 30 text gives a 210 by 40
            // background.
            Canvas.ForceUpdateCanvases();
            BackgroundTransform.anchoredPosition = TransformComponent.anchoredPosition;
            BackgroundTransform.sizeDelta = new Vector2(TransformComponent.sizeDelta.x + 10f, TransformComponent.sizeDelta.y + 10f);
        }
        else
        {
            Destroy(transform.parent.gameObject);
        }
    }

    public void HideText()
    {
        // Stopping the timer here leaves this call as the only one that clears the text and
        // destroys the parent.
        if (Routine != null)
        {
            StopCoroutine(Routine);
            Routine = null;
        }

        TextComponent.text = string.Empty;
        Destroy(transform.parent.gameObject);
    }

    protected IEnumerator HideConsiderationsRoutine(float waitLag)
    {
        yield return new WaitForSeconds(waitLag);

        TextComponent.text = string.Empty;
        // A null Routine tells ShowText and HideText there is no timer left to stop.
        Routine = null;

        Destroy(transform.parent.gameObject);
    }

    void Awake()
    {
        ConsiderationsText = this;

        TransformComponent = GetComponent<RectTransform>();
        TextComponent = GetComponent<Text>();
        // The parent's first child must be the background.
        BackgroundTransform = transform.parent.GetChild(0).GetComponent<RectTransform>();
    }

    void OnDestroy()
    {
        // The shared reference points to the most recently woken remark and is cleared only if it
        // is still this one.
        if (ConsiderationsText == this)
        {
            ConsiderationsText = null;
        }

        if (TransformComponent == GetComponent<RectTransform>())
        {
            TransformComponent = null;
        }

        if (TextComponent == GetComponent<Text>())
        {
            TextComponent = null;
        }
    }

    void OnRoomExit(string newRoom)
    {
        // The room name is ignored; the remark is removed.
        HideText();
    }
}
