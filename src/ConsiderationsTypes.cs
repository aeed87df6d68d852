/*
 * Two consideration kinds, BOX and TEXT, with default values 0 and 1.
 */
using UnityEngine;

public enum ConsiderationsTypes
{
    BOX,
    TEXT
}
