/*
 * Gives every game resource an integer identifier, grouped by category into numeric bands set by
 * explicit values. The bands are cursor and background entries at 0 to 5, time-lapse at 100 to
 * 101, inventory at 1000 to 1020, the main menu at 2000, spray at 3000, buttons and elements at
 * 4000 to 4059, rooms at 10000 to 10012, dialogue at 30000, prefabs at 40000 to 40001, animators
 * at 50000 to 50011, and one entry at 60000. No value is used twice across the bands.
 */
using UnityEngine;

public enum ResourcesEnum
{
	/// <summary>
	/// Implicitly 0; the five entries after it count on to 1 through 5, and the blank line changes
	/// nothing.
	/// </summary>
	None,
    DefaultCursor,
    DefaultCursorPick,

    ExamineCursor,
    ObjectSelectedCursor,
    BackgroundButton,

    // time lapse 100
    Timelapse = 100,
    // 002 totale
    Black = 101,

    // inventary 1000

    Fist = 1000,
    /// <summary>
    /// Inventory values run 1000 to 1020 without gaps, so a new item takes 1021.
    /// </summary>
    WoodPoles = 1001,
    AncientKnife = 1002,
    BrokenBrick = 1003,
    IronLeg = 1004,
    VampireAshes = 1005,
    LeechRemains = 1006,
    AncientDiary = 1007,
    StrangeKey = 1008,
    BloodyKnife = 1009,
    MirrorShards = 1010,
    StickyPoles = 1011,
    MirrorOnAStick = 1012,
    Urn = 1013,
    MixedAshes = 1014,
    DeathInfusedMix = 1015,
    Phylactery = 1016,
    TreasureChest = 1017,
    Torch = 1018,
    Notepad = 1019,
    NotepadBlink = 1020,

    // ui 2000
    MainMenu = 2000,
    // 001 totale
    spray = 3000,

    // button 4000
    transparentButton = 4000,
    Konrad_Right_01 = 4001,
    Konrad_Left_01 = 4002,

    /// <summary>
    /// Each room block lists its buttons and then its elements; roomAA spans 4003 to 4014 and
    /// roomAB spans 4015 to 4026.
    /// </summary>
    roomAAbutton1 = 4003,
    roomAAbutton2 = 4004,
    roomAAbutton3 = 4005,
    roomAAbutton4 = 4006,
    roomAAbutton5 = 4007,
    roomAAbutton6 = 4008,
    roomAAelement1 = 4009,
    roomAAelement2 = 4010,
    roomAAelement3 = 4011,
    roomAAelement4 = 4012,
    roomAAelement5 = 4013,
    roomAAelement6 = 4014,

    roomABbutton1 = 4015,
    roomABbutton2 = 4016,
    roomABbutton3 = 4017,
    roomABbutton4 = 4018,
    roomABbutton5 = 4019,
    roomABbutton6 = 4020,
    roomABbutton7 = 4021,
    roomABbutton8 = 4022,
    roomABelement1 = 4023,
    roomABelement2 = 4024,
    roomABelement3 = 4025,
    roomABelement4 = 4026,

    roomACbutton1 = 4027,
    roomACbutton2 = 4028,
    roomACbutton3 = 4029,
    roomACbutton4 = 4030,
    roomACbutton5 = 4031,
    roomACbutton6 = 4032,
    roomACbutton7 = 4033,
    roomACelement1 = 4034,
    roomACelement2 = 4035,

    roomADbutton1 = 4036,
    roomADbutton2 = 4037,
    roomADbutton3 = 4038,
    roomADbutton4 = 4039,
    roomADbutton5 = 4040,
    roomADbutton6 = 4041,
    roomADelement1 = 4042,
    roomADelement2 = 4043,
    roomADelement3 = 4044,
    roomADelement4 = 4045,

    roomAEbutton1 = 4046,
    roomAEbutton2 = 4047,
    roomAEbutton3 = 4048,
    roomAEbutton4 = 4049,
    roomAEbutton5 = 4050,
    roomAEbutton6 = 4051,
    roomAEelement1 = 4052,
    roomAEelement2 = 4053,
    roomAEelement3 = 4054,

    roomAFbutton1 = 4055,
    roomAFbutton2 = 4056,
    roomAFbutton3 = 4057,
    roomAFbutton4 = 4058,
    /// <summary>
    /// This is the last entry in the button band at 4059, so the band's next free value is 4060.
    /// </summary>
    roomAFelement1 = 4059,

    // room 10000
    RoomAA = 10000,
    /// <summary>
    /// Follows RoomAA at 10000, so the B and C rooms take 10001 to 10012.
    /// </summary>
    RoomBA = 10001,
    RoomBB = 10002,
    RoomBC = 10003,
    RoomBD = 10004,
    RoomBE = 10005,
    RoomBF = 10006,
    RoomCA = 10007,
    RoomCB = 10008,
    RoomCC = 10009,
    RoomCD = 10010,
    RoomCE = 10011,
    RoomCF = 10012,

    //Dialogues 30000
    // 001 totale
    Dialogue1 = 30000,

    // prefabs 40000
    // 002 totale
    ArrowPrefab = 40000,
    SkullsMinigame = 40001,

    // animators 50000
    RoomAAbutton5Animator = 50000,
    /// <summary>
    /// Animators run 50000 to 50011 without gaps; most names echo an entry from the 4000 band, such
    /// as roomAAbutton5.
    /// </summary>
    RoomAAelement4Animator = 50001,
    RoomABelement1Animator = 50002,
    RoomABelement4Animator = 50003,
    RoomACelement1Animator = 50004,
    RoomADelement1Animator = 50005,
    RoomAEelement1Animator = 50006,
    RoomAEbutton3Animator = 50007,
    RoomAFelement1Animator = 50008,
    RoomAFbutton2Animator = 50009,
    KonradRightAnimator = 50010,
    KonradLeftAnimator = 50011,

    /// <summary>
    /// Sits alone at 60000, outside every other band.
    /// </summary>
    SkullsMinigameFirstRun = 60000,
}
