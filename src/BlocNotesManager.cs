/*
 * Keeps the notepad as a list of page buttons, one per StringsEnum entry, each holding the note
 * numbers recorded for it. AddNote either adds a number to an existing page or creates a new
 * button through InsertPage, and both paths call NewNoteFeedback to play the writing sound and
 * start the icon blink. Opening the panel runs OnEnable, which focuses the selected page and marks
 * notes read. Awake must run before any note is added, since it creates the page list and loads
 * the XML for the current language.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using System.Xml;


public class BlocNotesManager : BaseManager
{
    private static GameObject blocNotes;

    /// <summary>
    /// Parent of the page buttons; the static methods reach it through the component on
    /// EpisodeManager.BlocNotes.
    /// </summary>
    public GameObject pageButtonContainer;

    public Image portraitImage;

    public Text pageText;

    #region Getters

    public static List<GameObject> BlocNotesPages
    {
        get;
        set;
    }

    /// <summary>
    /// Page focused when the panel opens; Start sets it to the first page.
    /// </summary>
    public static GameObject Selected
    {
        get;
        set;
    }

    public static bool NewNotesToRead
    {
        get;
        set;
    }

    public static AudioClip BlocNotesWritingSound
    {
        get;
        set;
    }


    public static XmlDocument XmlNotes = null;

    public static GameObject BlocNotes
    {
        get
        {
            // While the private field is unset this returns the item from InventoryManager,
            // otherwise null; callers check for null before use.
            if (BlocNotesManager.blocNotes == null)
            {
                return InventoryManager.SelectItem(StringsEnum.Notepad, 0);
            }
            return null;
        }
    }

    #endregion Getters

    public void Initilize()
    {
        // Setting initial language for Bloc Notes
        string xmlFileName = string.Format("{0}notes", (EpisodeManager.Language).ToString());
        TextAsset textAsset = (TextAsset)Resources.Load(xmlFileName);
        XmlNotes = new XmlDocument();
        XmlNotes.LoadXml(textAsset.text);

        // Initialize generics
        BlocNotesWritingSound = (AudioClip)Resources.Load("WritingSound");
        // AddNote and InsertPage use this list, so notes can only be added after this runs.
        BlocNotesPages = new List<GameObject>();
        NewNotesToRead = false;
        ClearButtons(pageButtonContainer);

        // Disable Bloc Notes
        EpisodeManager.BlocNotes.SetActive(false);
    }

    void Awake()
    {
        Initilize();
    }

    // Select first page
    void Start()
    {
        // At least one page must be added between Awake and Start; with none, indexing the empty
        // list throws.
        Selected = BlocNotesPages[0];
        Selected.GetComponent<BlocNotesPageBehaviour>().OnClick();
    }

    void OnEnable()
    {
        if (EpisodeManager.SetupReady)
        {
            EpisodeManager.EventSystem.GetComponent<EventSystem>().SetSelectedGameObject(Selected);
            // The notepad is open, so its notes count as read.
            RestoreBlocNotesIcon();
        }
    }

    private static void InsertPage(StringsEnum buttonText, int noteLevel, Color startColor, bool playSound)
    {
        // The same StringsEnum serves as button text and commentary, with no pointer enter or exit
        // handlers.
        InsertPage
        (
            null,
            null,
            new OnClickEventDelegate(BaseManager.ButtonBlocNotesOnClickEventMethod),
            buttonText,
            buttonText,
            noteLevel,
            startColor,
            playSound
        );
    }

    private static void InsertPage(PointerEnterEventDelegate pointerEnterDelegate, PointerExitEventDelegate pointerExitDelegate, OnClickEventDelegate onClickDelegate, StringsEnum buttonText, StringsEnum buttonCommentary, int noteLevel, Color startColor, bool playSound)
    {
        NewNoteFeedback(playSound);

        BlocNotesPages.Add(EpisodeManager.BlocNotes.GetComponent<BlocNotesManager>().InsertButton
        (
            EpisodeManager.BlocNotes.GetComponent<BlocNotesManager>().pageButtonContainer,
            pointerEnterDelegate,
            pointerExitDelegate,
            onClickDelegate,
            buttonText,
            buttonCommentary,
            null,
            EpisodeManager.ButtonPrefab,
            true
        ));
        // The new button is last in the list; it gets the behaviour that names the page and starts
        // its note list with this one number.
        BlocNotesPages[BlocNotesPages.Count - 1].AddComponent<BlocNotesPageBehaviour>();
        BlocNotesPages[BlocNotesPages.Count - 1].GetComponent<BlocNotesPageBehaviour>().PageName = buttonText;
        BlocNotesPages[BlocNotesPages.Count - 1].GetComponent<BlocNotesPageBehaviour>().NoteLevelList = new List<int>();
        BlocNotesPages[BlocNotesPages.Count - 1].GetComponent<BlocNotesPageBehaviour>().NoteLevelList.Add(noteLevel);
        BlocNotesPages[BlocNotesPages.Count - 1].transform.Find("Text").GetComponent<Text>().color = startColor;
    }

    public static void AddNote(StringsEnum indexButton, int noteNumber, Color startColor, bool playSound)
    {
        bool exists = false;

        foreach (GameObject page in BlocNotesPages)
        {
            BlocNotesPageBehaviour behaviour = page.GetComponent<BlocNotesPageBehaviour>();

            // Example: for a page holding notes {1}, AddNote(page, 2) recolours its text, makes
            // the list {1, 2} and gives feedback; calling again with 2 changes nothing.
            if (behaviour.PageName == indexButton)
            {
                exists = true;

                if (!behaviour.NoteLevelList.Contains(noteNumber))
                {
                    page.transform.Find("Text").GetComponent<Text>().color = startColor;
                    behaviour.NoteLevelList.Add(noteNumber);

                    NewNoteFeedback(playSound);
                }
                return;
            }
        }

        if (!exists)
        {
            InsertPage(indexButton, noteNumber, startColor, playSound);
        }
    }

    public static void AddNote(StringsEnum indexButton, int noteNumber)
    {
        AddNote(indexButton, noteNumber, Color.red, true);
    }

    public static void DeletePage(StringsEnum indexButton)
    {
        foreach (GameObject page in BlocNotesPages)
        {
            BlocNotesPageBehaviour behaviour = page.GetComponent<BlocNotesPageBehaviour>();

            if (behaviour.PageName == indexButton)
            {
                // Returning right after removal keeps the foreach from advancing over the changed
                // list, which would throw.
                BlocNotesPages.Remove(page);
                GameObject.Destroy(page);
                return;
            }
        }
    }

    private static void NewNoteFeedback(bool playSound)
    {
        bool lastTurn = NewNotesToRead;

        if (OptionsManager.SoundsEnabled && BlocNotesWritingSound != null && playSound)
        {
            AudioSource.PlayClipAtPoint(BlocNotesWritingSound, Vector3.zero);
        }
        // A note added with playSound false clears the unread flag rather than leaving it set.
        NewNotesToRead = playSound;

         // The blink starts only when the flag goes from false to true, so further notes while
         // unread start no second blink.
         if (!lastTurn && playSound && BlocNotes != null)
        {
            // The notes panel is closed most of the time and cannot run coroutines, so the
            // episode's manager, always active, runs the blink of the notepad item.
            EpisodeManager.Instance.BlinkImage
            (
                BlocNotes,
                Resources.Load<Sprite>("Notepad"),
                Resources.Load<Sprite>("NotepadBlink")
            );
        }
    }

    public static void RestoreBlocNotesIcon()
    {
        // With the flag cleared, the next sounded note starts the blink again.
        NewNotesToRead = false;
        if (BlocNotes != null)
        {
            BlocNotes.GetComponent<Image>().sprite = Resources.Load<Sprite>("Notepad");
        }
    }
}
