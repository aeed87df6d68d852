/*
 * Applies inspector debug settings once at Start. When debugMode is on, it overrides the music and
 * sound options and the LoadGame flag, forces event flags and adds starting items. Each bool array
 * writes into EventManager.EventStatusList: element i goes to the Events member named by the
 * array's prefix followed by i. Nothing is applied if episode setup is not ready when this Start
 * runs.
 */
using UnityEngine;

public class DebugBehaviour : MonoBehaviour
{
    [Header("Debug Options")]
    public bool debugMode;
    public bool enableMusic;
    public bool enableSound;
    public bool loadGame;
    [Header("Events")]
    public bool[] invEvents;
    public bool[] aEvents;
    public bool[] bEvents;
    public bool[] cEvents;
    public bool[] dEvents;
    public bool[] eEvents;
    public bool[] fEvents;
    public bool[] gEvents;
    public bool[] hEvents;
    public bool[] iEvents;
    public bool[] lEvents;
    public bool[] mEvents;
    public bool[] nEvents;
    public bool[] oEvents;
    public bool[] pEvents;
    public bool[] qEvents;
    /// <summary>
    /// Element i sets "Other" followed by i padded to two digits.
    /// </summary>
    public bool[] otherEvents;
    [Header("Insert Items")]
    public bool insertFist;
    [Header("Insert Notes")]
    public bool insertDaphneNote1;

    /// <summary>
    /// Start runs only once per component, so if setup is not ready at that moment, the debug
    /// values are never applied.
    /// </summary>
    private bool firstEnable = true;

    void Start()
    {
        // Applies once and only after episode setup, before EpisodeManager's Start reads the
        // forced LoadGame (a loaded game then replaces the forced events).
        if (EpisodeManager.SetupReady && firstEnable)
        {
            // With debugMode off, the flag is still cleared and no game state changes.
            if (debugMode)
            {
                OptionsManager.MusicEnabled = enableMusic;
                OptionsManager.SoundsEnabled = enableSound;
                EpisodeManager.LoadGame = loadGame;
                EventsActivation();
                InsertItems();
                InsertNotes();
            }
            firstEnable = false;
        }
    }

    void InsertItems()
    {
        if (insertFist)
        {
            // Adds the Fist item with StringsEnum.None as its description.
            InventoryManager.InsertItem(StringsEnum.Fist, StringsEnum.None, ResourcesEnum.Fist);
        }
    }

    void InsertNotes()
    {
    }

    /// <summary>
    /// Every non-null array is written element by element, and false entries clear their events as
    /// well as true ones setting them. Enum.Parse throws ArgumentException for a name the enum
    /// lacks. An array longer than its events therefore stops the activation there, and the rest of
    /// Start is not reached. The cast to int relies on enum values matching their slots in
    /// EventStatusList. For example, bEvents = {false, true} clears B0 and sets B1.
    /// </summary>
    private void EventsActivation()
    {
        if (invEvents != null)
        {
            // The loop length comes from the inspector array, not from the number of matching enum
            // members.
            for (int i = 0; i < invEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("INV{0}", i.ToString()))] = invEvents[i];
            }
        }

        if (aEvents != null)
        {
            for (int i = 0; i < aEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("A{0}", i.ToString()))] = aEvents[i];
            }
        }

        if (bEvents != null)
        {
            for (int i = 0; i < bEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("B{0}", i.ToString()))] = bEvents[i];
            }
        }

        if (cEvents != null)
        {
            for (int i = 0; i < cEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("C{0}", i.ToString()))] = cEvents[i];
            }
        }

        if (dEvents != null)
        {
            for (int i = 0; i < dEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("D{0}", i.ToString()))] = dEvents[i];
            }
        }

        if (eEvents != null)
        {
            for (int i = 0; i < eEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("E{0}", i.ToString()))] = eEvents[i];
            }
        }

        if (fEvents != null)
        {
            for (int i = 0; i < fEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("F{0}", i.ToString()))] = fEvents[i];
            }
        }

        if (gEvents != null)
        {
            for (int i = 0; i < gEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("G{0}", i.ToString()))] = gEvents[i];
            }
        }

        if (hEvents != null)
        {
            for (int i = 0; i < hEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("H{0}", i.ToString()))] = hEvents[i];
            }
        }

        if (iEvents != null)
        {
            for (int i = 0; i < iEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("I{0}", i.ToString()))] = iEvents[i];
            }
        }

        if (lEvents != null)
        {
            for (int i = 0; i < lEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("L{0}", i.ToString()))] = lEvents[i];
            }
        }

        if (mEvents != null)
        {
            for (int i = 0; i < mEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("M{0}", i.ToString()))] = mEvents[i];
            }
        }

        if (nEvents != null)
        {
            for (int i = 0; i < nEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("N{0}", i.ToString()))] = nEvents[i];
            }
        }

        if (oEvents != null)
        {
            for (int i = 0; i < oEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("O{0}", i.ToString()))] = oEvents[i];
            }
        }

        if (pEvents != null)
        {
            for (int i = 0; i < pEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("P{0}", i.ToString()))] = pEvents[i];
            }
        }

        if (qEvents != null)
        {
            for (int i = 0; i < qEvents.Length; i++)
            {
                EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("Q{0}", i.ToString()))] = qEvents[i];
            }
        }

        if (otherEvents != null)
        {
            for (int i = 0; i < otherEvents.Length; i++)
            {
                // Indices are padded to two digits: index 3 maps to Other03 and index 12 to
                // Other12.
                if (i < 10)
                {
                    EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("Other0{0}", i.ToString()))] = otherEvents[i];
                }
                else
                {
                    EventManager.EventStatusList[(int)System.Enum.Parse(typeof(Events), string.Format("Other{0}", i.ToString()))] = otherEvents[i];
                }
            }
        }
    }
}
