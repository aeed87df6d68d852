/*
 * Runs a memory minigame: skulls light their eyes in a sequence, and the player clicks them back
 * in the same order. Six rounds play longer and longer prefixes of one fixed sequence. A wrong
 * click plays a failure sound, shows a try-again line and destroys the minigame. Finishing round
 * six sets eventToActivate, shows a success line, redraws the room's action buttons and runs the
 * win actions given through SetWinMinigameActions. The first time it opens, as recorded in
 * PlayerPrefs, it starts a dialogue instead of switching to its own music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkullsMinigameBehaviour : BaseManager, IMinigameBehaviour
{
    /// <summary>
    /// When set, Awake treats this run as the first one and overwrites the stored value.
    /// </summary>
    public bool eraseFirstRunSaved = false;
    /// <summary>
    /// Must name a member of Events. It is parsed only on success, so a bad name throws at that
    /// point.
    /// </summary>
    public string eventToActivate = "A2";

    public AudioClip music;
    public AudioClip correctSequenceClip;
    public AudioClip wrongSequenceClip;
    public GameObject eyesLightPrefab;

    private bool isSolved = false;
    /// <summary>
    /// Restored in OnDestroy. On a first run no music is switched, so this stays null and nothing
    /// is restored.
    /// </summary>
    private AudioClip previousMusic;
    private List<RectTransform> skullsTransforms;
    /// <summary>
    /// The round number, from 1 to 6 once started. StartNextSequence increments it before choosing
    /// a sequence.
    /// </summary>
    private int currentStep;
    /// <summary>
    /// The skull indices clicked in the current round, cleared at the start of each round.
    /// </summary>
    private List<int> insertedSequence;
    private int[] currentSequence;
    private MinigameActionsConfiguration winActions;

    public float[] Options { get; set; }

    public void SetWinMinigameActions(MinigameActionsConfiguration actions)
    {
        winActions = actions;
    }

    /// <summary>
    /// Static, so every instance shares it.
    /// </summary>
    private static bool isFirstRun = false;

    /// <summary>
    /// The setter writes "True" or "False" to PlayerPrefs, which bool.Parse in Awake reads back.
    /// </summary>
    private static bool IsFirstRun
    {
        get
        {
            return isFirstRun;
        }
        set
        {
            isFirstRun = value;
            PlayerPrefs.SetString(FirstRunPrefString, isFirstRun.ToString());
        }
    }

    public static string FirstRunPrefString
    {
        get
        {
            return "SkullsMinigameFirstRun";
        }
    }

    void Awake()
    {
        if (eraseFirstRunSaved)
        {
            IsFirstRun = true;
        }
        else
        {
            string storedFirstRun = PlayerPrefs.GetString(FirstRunPrefString);
            // A missing or empty stored value counts as a first run.
            if (!string.IsNullOrEmpty(storedFirstRun))
            {
                IsFirstRun = bool.Parse(storedFirstRun);
            }
            else
            {
                IsFirstRun = true;
            }
        }
    }

    void OnEnable()
    {
        RoomsManager.BlockEnvironmentalText = true;
        ConsiderationsTextManager.HideAll();
        if (IsFirstRun)
        {
            // The flag is cleared and stored before the dialogue starts, so the dialogue plays
            // only once even if the minigame is abandoned.
            IsFirstRun = false;
            DialogueManager.StartDialogue("Ep1Dialogue84");
        }
        else if (music != null)
        {
            previousMusic = AudioManager.CurrentMusicClip;
            AudioManager.StartMusic(music);
        }
        currentStep = 0;
        insertedSequence = new List<int>();
        RectTransform skullContainerTransform = transform.Find("SkullsContainer").GetComponent<RectTransform>();
        skullsTransforms = new List<RectTransform>();
        // Iterating the container visits its direct children. A skull's position in this list is
        // the index that sequences and ClickSkull use. Skulls stay locked until a sequence has
        // finished playing.
        foreach (RectTransform child in skullContainerTransform)
        {
            child.GetComponent<Button>().interactable = false;
            skullsTransforms.Add(child);
        }
        isSolved = false;
        if (gameObject.activeSelf)
        {
            // Round one starts at the end of the frame, after everything else in this frame has
            // run.
            StartCoroutine(SetConfigurationCoroutine());
        }
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        RoomsManager.BlockEnvironmentalText = false;
        if (previousMusic != null)
        {
            AudioManager.StartMusic(previousMusic);
        }
    }

    /// <summary>
    /// Sets currentSequence first so later clicks are checked against it. It then locks all skulls,
    /// lights each skull in order 0.8 s apart and unlocks them. The two-skull first round takes 1.6
    /// s before clicks are accepted.
    /// </summary>
    private IEnumerator StartSequence(int[] skullsSequenceIndexes)
    {
        currentSequence = skullsSequenceIndexes;
        foreach (RectTransform skull in skullsTransforms)
        {
            skull.GetComponent<Button>().interactable = false;

        }
        foreach (int skullIndex in skullsSequenceIndexes)
        {
            InstantiateEyeAnimation(skullIndex);
            yield return new WaitForSeconds(0.8f);
        }
        foreach (RectTransform skull in skullsTransforms)
        {
            skull.GetComponent<Button>().interactable = true;
        }

    }

    private void InstantiateEyeAnimation(int skullIndex)
    {
        GameObject eyes = Instantiate(eyesLightPrefab);
        // Passing false keeps the prefab's local layout under the skull.
        eyes.transform.SetParent(skullsTransforms[skullIndex], false);
    }

    /// <summary>
    /// skullIndex must match the skull's position among the container's children. Each click is
    /// checked as soon as it is made.
    /// </summary>
    public void ClickSkull(int skullIndex)
    {
        AudioManager.PlayMouseClip();
        insertedSequence.Add(skullIndex);
        CheckSolvedConditions();
    }

    private IEnumerator SetConfigurationCoroutine()
    {
        yield return new WaitForEndOfFrame();
        SetConfiguration();
    }

    /// <summary>
    /// Compares only the latest click with the same position in currentSequence, since earlier
    /// clicks have already matched. In round 2, the sequence is {0,5,2}: clicks 0 and 5 match, and
    /// a third click on 2 completes the round. A completed round starts the next one, up to round
    /// six, whose completion solves the minigame.
    /// </summary>
    private void CheckSolvedConditions()
    {
        int currentInsertedIndex = insertedSequence.Count - 1;
        if (insertedSequence[currentInsertedIndex] == currentSequence[currentInsertedIndex])
        {
            if (currentSequence.Length == insertedSequence.Count)
            {
                AudioManager.PlayOneShot(correctSequenceClip, 1.0f);
                if (currentStep < 6)
                {
                    StartNextSequence();
                }
                else
                {
                    isSolved = true;
                }
            }
        }
        else
        {
            AudioManager.PlayOneShot(wrongSequenceClip, 1.0f);
            BaseManager.ShowConsiderationText(EpisodeManager.ConsiderationsTextPrefab, StringsManager.GetStringValue("TryAgainDialogue"),
            StringsEnum.Konrad,
            new Color(255 / 255f, 204 / 255f, 0 / 255f), "3");
            // Destroying the minigame triggers OnDestroy, which unblocks environmental text and
            // restores the previous music. Trying again means opening the minigame anew.
            Destroy(gameObject);
        }

        if (isSolved)
        {
            Events solvedEvent = (Events)System.Enum.Parse(typeof(Events), eventToActivate);
            // The cast relies on the enum value matching the event's slot in EventStatusList.
            EventManager.EventStatusList[(int)solvedEvent] = true;
            BaseManager.ShowConsiderationText(EpisodeManager.ConsiderationsTextPrefab, StringsManager.GetStringValue("SuccessDialogue"),
            StringsEnum.Konrad,
            new Color(255 / 255f, 204 / 255f, 0 / 255f), "3");
            // SendMessage calls DrawActionButtons by name on the active room's components.
            EpisodeManager.ActiveRoom.SendMessage("DrawActionButtons");
            // winActions must have been set by this point. Only ItemsNode is checked for null
            // here.
            EvaluateDialogueNode(winActions.DialogueNode);
            EvaluateConsiderationNode(winActions.ConsiderationNode, EpisodeManager.ConsiderationsTextPrefab);
            if (winActions.ItemsNode != null)
            {
                EvaluateItemsNodeList(winActions.ItemsNode.SelectNodes("item"), EventManager.EventStatusList);
            }
            EvaluateSoundfxNode(winActions.SoundNode);
            Destroy(gameObject);

        }
    }

    /// <summary>
    /// Each round's sequence extends the previous one by one skull, so round n has n+1 entries.
    /// Every entry must be a valid index into skullsTransforms. Past step six, no sequence starts.
    /// </summary>
    private void StartNextSequence()
    {
        currentStep++;
        insertedSequence = new List<int>();
        switch (currentStep)
        {
            case 1:
                StartCoroutine(StartSequence(new int[] { 0, 5 }));
                break;
            case 2:
                StartCoroutine(StartSequence(new int[] { 0, 5, 2 }));
                break;
            case 3:
                StartCoroutine(StartSequence(new int[] { 0, 5, 2, 3 }));
                break;
            case 4:
                StartCoroutine(StartSequence(new int[] { 0, 5, 2, 3, 1 }));
                break;
            case 5:
                StartCoroutine(StartSequence(new int[] { 0, 5, 2, 3, 1, 4 }));
                break;
            case 6:
                StartCoroutine(StartSequence(new int[] { 0, 5, 2, 3, 1, 4, 0 }));
                break;
        }
    }

    /// <summary>
    /// Each call advances one round. OnEnable triggers it once through SetConfigurationCoroutine.
    /// </summary>
    public void SetConfiguration()
    {
        StartNextSequence();
    }


}
