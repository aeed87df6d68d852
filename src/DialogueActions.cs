/*
 * Dialogue action kinds, each set to an explicit integer from 0 to 6.
 */
using UnityEngine;

public enum DialogueActions
{
    GOTO = 0,
    GOTO_RANDOM = 1,
    GOTO_ROOM = 2,
    START_VIDEO = 3,
    START_PREFAB = 4,
    CLOSE = 5,
    EXIT = 6
}
