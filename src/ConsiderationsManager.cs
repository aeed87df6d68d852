/*
 * Holds the box and text instances that the box and text managers register in Awake.
 */
using UnityEngine;
using UnityEngine.UI;


public class ConsiderationsManager : BaseManager
{
    protected static ConsiderationsBoxManager ConsiderationsBox
    {
        get;
        set;
    }

    protected static ConsiderationsTextManager ConsiderationsText
    {
        get;
        set;
    }
}
