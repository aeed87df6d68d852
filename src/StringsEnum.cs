/*
 * Lists the keys for the game's text: general messages, room commentaries, the names and comments
 * of the things in two rooms, inventory items with their descriptions, and notepad pages. Members
 * are numbered from zero in the order they are declared. Inserting or reordering a member
 * therefore changes the number of every later member, and Unity stores that number for a
 * serialized enum field.
 */
using UnityEngine;

public enum StringsEnum
{
    /// <summary>
    /// None is zero, the default value of any field or variable of this enum that has not been
    /// assigned.
    /// </summary>
    None,
    Notepad,
    Fist,
    Konrad,
    creditsText,
    MusicYesMessage,
    MusicNoMessage,
    SoundsYesMessage,
    SoundsNoMessage,
    AntiHackMessage,
    AntiHackMessageFgl,

    // room commentaries
    RoomADark,
    RoomALit,
    RoomBComment,

    // room A buttons and elements
    DoorToCrypt,
    DoorToCryptComment,
    Candle,
    CandleComment,
    Portrait,
    PortraitComment,
    Desk,
    DeskComment,
    DeskEmptyComment,
    Bell,
    BellComment,
    Window,
    WindowComment,
    Leaflet,
    LeafletComment,
    Clock,
    ClockComment,
    KonradComment,
    Rug,

    // room B buttons and elements
    DoorToStudy,
    DoorToStudyComment,
    SkullAltar,
    SkullAltarComment,
    SkullAltarSolvedComment,
    Coffin,
    CoffinComment,
    Mural,
    MuralComment,
    Organ,
    OrganComment,
    Crack,
    CrackComment,
    Torches,

    // inventory items
    NotepadDescription,
    AncientKnife,
    AncientKnifeDescription,
    WoodPoles,
    WoodPolesDescription,
    AncientDiary,
    AncientDiaryDescription,
    Torch,
    TorchDescription,
    BrokenBrick,
    BrokenBrickDescription,
    Phylactery,
    PhylacteryDescription,

    // notepad pages
    StudyNote,
    PortraitNote,
    CryptNote
}
