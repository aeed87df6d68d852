/*
 * Names the game's events with integer values that run from 0 to 68 without gaps, and holds a
 * static bool array open to all code. Since no value is skipped, an Events value cast to int gives
 * an index into an array of 69 entries.
 */
using UnityEngine;

public enum Events
{
    None = 0,
    Dialogue0 = 1,
    Dialogue0Inv1 = 2,
    Dialogue0Inv2 = 3,
    Dialogue0Inv3 = 4,
    Dialogue0Inv4 = 5,
    Dialogue0Inv5 = 6,
    Dialogue0Inv6 = 7,
    A0 = 8,
    A1 = 9,
    A2 = 10,
    A3 = 11,
    A4 = 12,
    A5 = 13,
    A6 = 14,
    A7 = 15,
    A8 = 16,
    A9 = 17,
    A10 = 18,
    A11 = 19,
    A11Add2 = 20,
    A12 = 21,
    A13 = 22,
    A14 = 23,
    A15 = 24,
    A16 = 25,
    A17 = 26,
    A18 = 27,
    A18Remove1 = 28,
    A19 = 29,
    A19Remove1 = 30,
    A20 = 31,
    A21 = 32,
    A21Remove1 = 33,
    A21Add2 = 34,
    A21Add3 = 35,
    A22 = 36,
    A23 = 37,
    A23Remove1 = 38,
    A24 = 39,
    A24Remove1 = 40,
    A24Remove2 = 41,
    A24Remove3 = 42,
    A25 = 43,
    A25Remove1 = 44,
    A25Remove2 = 45,
    A25Remove3 = 46,
    A26 = 47,
    A26Remove1 = 48,
    A26Remove2 = 49,
    A27 = 50,
    A27Remove1 = 51,
    A28 = 52,
    A29 = 53,
    A30 = 54,
    A31 = 55,
    A32 = 56,
    A32Add2 = 57,
    Other00 = 58,
    Other01 = 59,
    Other02 = 60,
    Other03 = 61,
    Other04 = 62,
    Other05 = 63,
    Other06 = 64,
    Other07 = 65,
    Other08 = 66,
    Other09 = 67,
    Other10 = 68
}

public static class EventManager
{
    /// <summary>
    /// Starts null because nothing here allocates it; indexing it by Events needs length 69, so
    /// Other10 uses index 68.
    /// </summary>
    public static bool[] EventStatusList;
}
