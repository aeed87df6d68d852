/*
 * Checks the notepad, the thinking button, the language switch and the debug switches in the game
 * scene. Game feeds in the Rooms and Notes XML and can add more resources. Room buttons write
 * notes, and the tests follow each note through the page label colour, the blinking notepad icon,
 * the shown page text and BlocNotesManager state. Page, LabelColor and NotepadIcon read the live
 * objects after each command. ReloadScene loads the scene and steps the engine once, so a test can
 * set DebugBehaviour fields before Start reads them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The notepad, the thinking button, the language change and the debug switches, from the game
/// scene with XML of their own.
/// </summary>
public class NotepadTests
{
	// Room A gives the notepad item at start; Candle, Desk, Window and Bell write, add to and delete
	// pages; Clock sets A2.
	const string Rooms = "<rooms><room name=\"RoomA\"><background resource=\"RoomAA\"/><music resource=\"MusicStudy\"/>"
		+ "<startingevent disabledif=\"A0\"><items><item name=\"Notepad\" description=\"NotepadDescription\" iconResource=\"Notepad\" event=\"A0\" isAdd=\"true\"/></items></startingevent>"
		+ "<buttons>"
		+ "<button nameString=\"Candle\" descriptionString=\"CandleComment\" iconResource=\"roomAAbutton2\"><notes><note noteName=\"StudyNote\" noteNumber=\"1\"/></notes></button>"
		+ "<button nameString=\"Desk\" descriptionString=\"DeskComment\" iconResource=\"roomAAbutton4\"><notes><note noteName=\"StudyNote\" noteNumber=\"2\"/><note noteName=\"CryptNote\"/></notes></button>"
		+ "<button nameString=\"Bell\" descriptionString=\"BellComment\" iconResource=\"roomAAbutton5\"><notes><note noteName=\"CryptNote\" isAdd=\"false\"/></notes></button>"
		+ "<button nameString=\"Window\" descriptionString=\"WindowComment\" iconResource=\"roomAAbutton6\"><notes><note noteName=\"PortraitNote\" noteNumber=\"1\"/></notes></button>"
		+ "<button nameString=\"Clock\" descriptionString=\"ClockComment\" iconResource=\"roomAAbutton4\"><events><event id=\"A2\" value=\"true\"/></events></button>"
		+ "</buttons></room></rooms>";

	/// <summary>
	/// StudyNote has two numbered notes, and the second one keeps a leading indent and a line break
	/// to test how note text is trimmed. PortraitNote has two versions: the first needs A2, both
	/// are disabled by A3, and the first one whose conditions hold is the one shown.
	/// </summary>
	const string Notes = "<notes><page name=\"StudyNote\" portrait=\"KonradPortrait\"><note noteNumber=\"1\">First clue.</note><note noteNumber=\"2\">  Second\n  clue.</note></page>"
		+ "<page name=\"PortraitNote\" portrait=\"RoomBB\" activeif=\"A2\" disabledif=\"A3\"><note noteNumber=\"1\">After.</note></page>"
		+ "<page name=\"PortraitNote\" portrait=\"PortraitZoom\" disabledif=\"A3\"><note noteNumber=\"1\">Before.</note></page></notes>";

	static GameHarness Game(params (string, string)[] more)
	{
		// The fixed rooms and English notes come first and any extra name and XML pairs follow
		// them, for example thoughts or Italian strings.
		return new GameHarness(LevelIndex.GAME, new[] { ("Ep1Rooms", Rooms), ("en_notes", Notes) }.Concat(more).ToArray());
	}

	static GameObject Page(StringsEnum name)
	{
		// Returns null when no page has that name, which is how deleting a page is detected.
		return BlocNotesManager.BlocNotesPages.FirstOrDefault(p => p.GetComponent<BlocNotesPageBehaviour>().PageName == name);
	}

	static Color LabelColor(StringsEnum name)
	{
		// Red marks a page with unread notes and black a page that has been read.
		return Page(name).transform.Find("Text").GetComponent<Text>().color;
	}

	static string NotepadIcon()
	{
		// Reads the sprite of the notepad's inventory slot, which switches between "NotepadBlink"
		// and "Notepad" while there are new notes.
		return InventoryManager.SelectItem(StringsEnum.Notepad, 0).GetComponent<Image>().sprite.name;
	}

	[Fact]
	public void NotesWritePagesInRedWithSoundAndBlinkUntilTheNotepadIsRead()
	{
		using GameHarness game = Game();
		// Before any note is written the notepad panel is closed, so its close button is not
		// listed.
		Assert.DoesNotContain("CloseNotes", game.Run("wait 1", "look"));

		string said = game.Run("click Candle");
		Assert.Contains("sound: WritingSound", said);
		Assert.Equal(Color.red, LabelColor(StringsEnum.StudyNote));
		Assert.Equal("NotepadBlink", NotepadIcon());
		// The icon changes every half second: blink at 0, plain at 0.5, blink again at 1.0.
		game.Run("wait 0.5");
		Assert.Equal("Notepad", NotepadIcon());
		game.Run("wait 0.5");
		Assert.Equal("NotepadBlink", NotepadIcon());

		// Opening the notepad selects the first page and reads it: the blinking stops.
		string shown = game.Run("click NotepadButton", "look");
		Assert.Contains("Button StudyNote \"The study\"", shown);
		// Each note is followed by a blank line and the "- - -" separator, and look indents the
		// lines that follow.
		Assert.Contains("Text PageText: First clue.\n    \n    - - -", shown);
		Assert.Equal(Color.black, LabelColor(StringsEnum.StudyNote));
		game.Run("wait 1.2");
		Assert.Equal("Notepad", NotepadIcon());
		// After 1.2 seconds the icon has stopped on the plain sprite, because reading the page
		// cleared NewNotesToRead.
		Assert.False(BlocNotesManager.NewNotesToRead);

		// A second note on that page and a new page with no version of its own.
		game.Run("click CloseNotes");
		// Desk adds note 2 to the page already read, which turns it red again. It also adds
		// CryptNote without a note number, and that page shows the empty-page text.
		said = game.Run("click Desk");
		Assert.Contains("sound: WritingSound", said);
		Assert.Equal(Color.red, LabelColor(StringsEnum.StudyNote));
		Assert.Equal(Color.red, LabelColor(StringsEnum.CryptNote));
		Assert.Equal("NotepadBlink", NotepadIcon());

		shown = game.Run("click NotepadButton", "click StudyNote", "look");
		// The leading spaces of "  Second\n  clue." are removed from each line before the look
		// indent is added.
		Assert.Contains("Text PageText: First clue.\n    \n    - - -\n    \n    Second\n    clue.\n    \n    - - -", shown);
		Assert.Equal("Notepad", NotepadIcon());
		Assert.Contains("Text PageText: Nothing written here yet.", game.Run("click CryptNote", "look"));

		// Deleting a page.
		game.Run("click CloseNotes", "click Bell");
		// One engine step lets the removal of the page take effect before Page is searched.
		Engine.Step();
		Assert.Null(Page(StringsEnum.CryptNote));
		Assert.DoesNotContain("CryptNote", game.Run("click NotepadButton", "look"));
	}

	[Fact]
	public void ANoteLevelAlreadyOnItsPageChangesNothing()
	{
		using GameHarness game = Game();
		game.Run("wait 1", "click Candle", "click NotepadButton", "click CloseNotes");

		// Note 1 is already on StudyNote, so clicking Candle a second time plays no sound, leaves
		// the label black and adds no entry to NoteLevelList.
		Assert.DoesNotContain("WritingSound", game.Run("click Candle"));
		Assert.Equal(Color.black, LabelColor(StringsEnum.StudyNote));
		Assert.False(BlocNotesManager.NewNotesToRead);
		// 0.6 seconds is past a half-second blink step, so a blink that had been started would
		// have shown by now.
		game.Run("wait 0.6");
		Assert.Equal("Notepad", NotepadIcon());
		Assert.Equal(new[] { 1 }, Page(StringsEnum.StudyNote).GetComponent<BlocNotesPageBehaviour>().NoteLevelList);
	}

	[Fact]
	public void APageShowsItsFirstVersionWhoseEventsHoldOrTheEmptyInfo()
	{
		using GameHarness game = Game();
		game.Run("wait 1", "click Window");

		// Without A2 only the second version holds, so the page shows its text and its
		// PortraitZoom portrait.
		Assert.Contains("Text PageText: Before.", game.Run("click NotepadButton", "click PortraitNote", "look"));
		Assert.Equal("PortraitZoom", GameHarness.Find("Portrait").GetComponent<Image>().sprite.name);

		// With A2 the first version holds too and comes first.
		game.Run("click CloseNotes", "click Clock");
		Assert.Contains("Text PageText: After.", game.Run("click NotepadButton", "click PortraitNote", "look"));
		Assert.Equal("RoomBB", GameHarness.Find("Portrait").GetComponent<Image>().sprite.name);

		// With A3 no version holds: the page is empty, whatever it showed before.
		EventManager.EventStatusList[(int)Events.A3] = true;
		Assert.Contains("Text PageText: Nothing written here yet.", game.Run("click PortraitNote", "look"));
	}

	[Fact]
	public void ThinkingShowsTheThoughtButFirstDropsAHeldItem()
	{
		using GameHarness game = Game(("en_thoughts", "<thoughts><thought>Deep thought.</thought></thoughts>"));
		// Fist is put in the inventory and selected, so that the first Thinking click has an item
		// to drop.
		InventoryManager.InsertItem(StringsEnum.Fist, StringsEnum.None, ResourcesEnum.Fist);
		game.Run("wait 1", "click Fist");

		Assert.DoesNotContain("Deep thought.", game.Run("click Thinking", "look"));
		Assert.Null(InventoryManager.Selected);
		// The second click, with no item held, opens the thought in the considerations box.
		Assert.Contains("Text ConsiderationsBox/Text: Deep thought.", game.Run("click Thinking", "look"));
	}

	[Fact]
	public void ALanguageChangeReloadsStringsThoughtsAndNotes()
	{
		using GameHarness game = Game(("en_thoughts", "<thoughts><thought>I think.</thought></thoughts>"),
			("it_thoughts", "<thoughts><thought>Penso.</thought></thoughts>"),
			("it_Ep1Strings", "<strings><string name=\"StudyNote\">Lo studio</string><string name=\"blocNotesSpaces\">~</string></strings>"),
			("it_notes", "<notes><page name=\"StudyNote\" portrait=\"KonradPortrait\"><note noteNumber=\"1\">Primo indizio.</note></page></notes>"));
		Assert.Contains("I think.", game.Run("wait 1", "click Thinking", "look"));

		// After the switch, the thought, the page button label and the separator all come from the
		// Italian resources. "~" replaces "- - -", which shows that the separator comes from the
		// strings.
		EpisodeManager.ChangeLanguage(Languages.it_);
		string shown = game.Run("click Thinking", "click Candle", "click NotepadButton", "look");
		Assert.Contains("Penso.", shown);
		Assert.Contains("Button StudyNote \"Lo studio\"", shown);
		Assert.Contains("Text PageText: Primo indizio.\n    \n    ~", shown);
	}

	[Fact]
	public void AnUnreadNoteDoesNotOutliveItsGame()
	{
		using GameHarness game = Game();
		game.Run("wait 1", "click Candle");

		// After the reload, clicking Candle again counts as a new note and starts the blink once
		// more. The page read state does not carry over.
		ReloadScene();
		game.Run("wait 1", "click Candle");
		Assert.Equal("NotepadBlink", NotepadIcon());
	}

	/// <summary>
	/// Loads the game scene again and returns its DebugBehaviour before its Start has run.
	/// </summary>
	static DebugBehaviour ReloadScene()
	{
		SceneManager.LoadScene((int)LevelIndex.GAME);
		// The single step creates the scene objects. Fields set after it are read when the next
		// step runs Start, as TheDebugSwitchesForceOptionsEventsAndTheFist does.
		Engine.Step();
		return GameHarness.Find<DebugBehaviour>();
	}

	[Fact]
	public void TheDebugSwitchesForceOptionsEventsAndTheFist()
	{
		using GameHarness game = Game();
		DebugBehaviour debug = ReloadScene();
		debug.debugMode = true;
		// aEvents map in order to A0, A1 and A2, so true, false, true sets A0 and A2. Indexes 0
		// and 10 of otherEvents set Other00 and Other10.
		debug.aEvents = new[] { true, false, true };
		debug.otherEvents = new bool[11];
		debug.otherEvents[0] = debug.otherEvents[10] = true;
		debug.insertFist = true;
		Engine.Step();

		string shown = game.Run("wait 1", "look", "click Candle");
		// Debug mode turns music and sounds off, so neither the room music nor the writing sound
		// is printed.
		Assert.DoesNotContain("play: MusicStudy", shown);
		Assert.DoesNotContain("WritingSound", shown);
		// A0 is set, so the starting event that gives the notepad does not run.
		Assert.Contains("Inventory: Fist\n", shown);
		// The events list checks that exactly these four events are set and no others.
		Assert.Equal(new[] { Events.A0, Events.A2, Events.Other00, Events.Other10 },
			System.Enum.GetValues<Events>().Where(e => EventManager.EventStatusList[(int)e]));
	}

	[Fact]
	public void TheDebugLoadGameSwitchMakesTheSceneLoadTheSavedGame()
	{
		using GameHarness game = Game();
		DebugBehaviour debug = ReloadScene();
		// Both flags are set between the scene load and the step that runs Start, so the scene
		// tries to load the saved game.
		debug.debugMode = debug.loadGame = true;
		Engine.Step();

		// There is no saved game, so the load fails back to the main menu.
		string shown = game.Run("wait 1", "look");
		Assert.Contains("scene: MainMenu", shown);
		Assert.Contains("Error in loading the game", shown);
	}
}
