/*
 * Tests drive the game through a harness that builds a scene from the Rooms XML and runs scripted
 * input ("click", "point", "wait", "look"), then check the text it returns together with the
 * static state of the managers. Save tests write the game into PlayerPrefs under "Test", either
 * through the menu or with EpisodeManager.SaveGameData. Continue then rebuilds the program at the
 * main menu and loads the game scene with LoadGame set, so the scene's Start restores that save.
 * Manager statics outlive a test, so a test resets any static its outcome depends on.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game menu, saving and loading a game, statistics and video, from the game scene.
/// </summary>
public class SaveLoadTests
{
	// Room A gives the notepad and a first note at start; its buttons lead to room B, play the
	// mural's video (MuralVideo has a sound track) and send statistics.
	const string Rooms = "<rooms><room name=\"RoomA\"><background resource=\"RoomAA\"/><music resource=\"MusicStudy\"/>"
		+ "<startingevent disabledif=\"A0\"><items><item name=\"Notepad\" description=\"NotepadDescription\" iconResource=\"Notepad\" event=\"A0\" isAdd=\"true\"/></items></startingevent>"
		+ "<startingevent disabledif=\"A0\"><notes><note noteName=\"StudyNote\" noteNumber=\"1\"/></notes></startingevent><buttons>"
		+ "<button nameString=\"DoorToCrypt\" descriptionString=\"DoorToCryptComment\" iconResource=\"roomAAbutton1\" absX=\"0\" absY=\"0\" size=\"10x10\"><changeroom roomName=\"RoomB\"/></button>"
		+ "<button nameString=\"Mural\" descriptionString=\"MuralComment\" iconResource=\"roomABbutton4\" absX=\"20\" absY=\"0\" size=\"10x10\"><startvideo resource=\"MuralVideo\"/></button>"
		+ "<button nameString=\"Window\" descriptionString=\"WindowComment\" iconResource=\"roomAAbutton6\" absX=\"40\" absY=\"0\" size=\"10x10\"><statistics>"
		+ "<statistic name=\"WindowLooked\" value=\"2\" type=\"KONGREGATE\"/><statistic name=\"StartGame\" value=\"1\" type=\"FACEBOOK\"/><statistic name=\"Other\" value=\"1\" type=\"FACEBOOK\"/>"
		+ "</statistics></button></buttons></room><room name=\"RoomB\"><background resource=\"RoomBB\"/></room></rooms>";

	/// <summary>
	/// The program started again at the main menu, then Continue's part (the site lock keeps the
	/// button itself closed): the game scene with LoadGame set. The action runs after the scene is
	/// built and before its Start loads the save.
	/// </summary>
	static void Continue(GameHarness game, Action beforeLoad = null)
	{
		game.Restart(LevelIndex.MAIN_MENU);
		EpisodeManager.LoadGame = true;
		SceneManager.LoadScene((int)LevelIndex.GAME);
		// This first step builds the scene's objects. The hook runs after it so that objects it
		// adds, such as a second inventory, exist before the load hands items out.
		Engine.Step();
		beforeLoad?.Invoke();
		// These two further steps give Start, which reads LoadGame, time to restore the save
		// before the caller looks.
		Engine.Step();
		Engine.Step();
	}

	/// <summary>
	/// Index 1 gives InsertItem's inventory argument, and a save's second inventory, a target. The
	/// reloaded scene lacks this panel, so the round-trip test adds it again through Continue's
	/// hook.
	/// </summary>
	static void AddSecondInventory()
	{
		GameObject panel = new GameObject("Inventory2", typeof(RectTransform));
		panel.transform.SetParent(GameHarness.Find("Inventory").transform.parent, false);
		panel.AddComponent<InventoryManager>().Index = 1;
	}

	/// <summary>
	/// SelectItem returns null for an item that inventory lacks, so this helper throws rather than
	/// returning a name when the item is absent.
	/// </summary>
	static string Icon(StringsEnum item, int inventory)
	{
		return InventoryManager.SelectItem(item, inventory).GetComponent<Image>().sprite.name;
	}

	[Fact]
	public void TheMenuDropsTheHeldItemFirstSavesWithANoticeAndGoesToTheMainMenu()
	{
		using GameHarness game = new GameHarness(LevelIndex.GAME, ("Ep1Rooms", Rooms));
		InventoryManager.InsertItem(StringsEnum.AncientKnife, StringsEnum.AncientKnifeDescription, ResourcesEnum.AncientKnife);
		game.Run("click AncientKnife");
		Assert.NotNull(InventoryManager.Selected);

		// With an item held, the first click on Menu only drops the item. The menu stays shut, so
		// no Save button is listed.
		Assert.DoesNotContain("Button Save", game.Run("click Menu", "look"));
		Assert.Null(InventoryManager.Selected);

		string saved = game.Run("click Menu", "click Save", "look");
		Assert.Contains("Text HelpText(Clone): Game saved.", saved);
		// Saving also closes the menu.
		Assert.DoesNotContain("Button Save", saved);
		Assert.NotEmpty(PlayerPrefs.GetString("Test"));
		// The notice is gone 3.1 seconds after saving.
		Assert.DoesNotContain("Game saved.", game.Run("wait 3.1", "look"));

		Assert.Contains("[MainMenu]", game.Run("click Menu", "click ToMainMenu", "look"));
	}

	[Fact]
	public void TheMusicAndSoundsOptionsToggleInTheMenuAndOnTheOptionButtons()
	{
		using GameHarness game = new GameHarness(LevelIndex.GAME, ("Ep1Rooms", Rooms));
		// The wait lets the room's music start, so that stopping it is reported.
		game.Run("wait 1");

		string menu = game.Run("click Menu", "click Music", "click Sounds", "wait 0.6", "look");
		Assert.Contains("Button Music \"Music: off\"", menu);
		Assert.Contains("Button Sounds \"Sounds: off\"", menu);
		Assert.Contains("* stop: MusicStudy", menu);
		// The option is stored as the string "False".
		Assert.Equal("False", PlayerPrefs.GetString(OptionsManager.MusicPlayerPrefString));

		// The option buttons outside the menu toggle the same settings, here turning the music
		// back on.
		Assert.Contains("* play: MusicStudy", game.Run("click CloseMenu", "click MusicOption", "wait 0.6"));
		Assert.True(OptionsManager.MusicEnabled);
		Assert.Contains("Commentary: Sounds on or off", game.Run("point SoundsOption", "click SoundsOption"));
		Assert.True(OptionsManager.SoundsEnabled);
	}

	[Fact]
	public void ASavedGameComesBackInItsRoomWithItsItemsEventsAndNotes()
	{
		// As at a program's start, so that the first note starts the blinking (the harness keeps
		// this static from the test before).
		BlocNotesManager.NewNotesToRead = false;
		using GameHarness game = new GameHarness(LevelIndex.GAME, ("Ep1Rooms", Rooms));
		// Saving from RoomB rather than the starting room shows that the room itself is restored.
		game.Run("click DoorToCrypt");
		// The notepad blinks for its unread note while it is saved.
		Assert.Equal("NotepadBlink", Icon(StringsEnum.Notepad, 0));
		game.Run("click Menu", "click Save");

		Continue(game);
		string look = game.Run("look");
		Assert.Contains("Room RoomB, background RoomBB", look);
		Assert.Contains("Inventory: Notepad", look);
		// After the load, the notepad shows its plain icon, not the blinking one it had when
		// saved.
		Assert.Equal("Notepad", Icon(StringsEnum.Notepad, 0));
		// A0 is set by the starting event. Because it is restored, the starting events disabled by
		// A0 do not add a second notepad.
		Assert.True(EventManager.EventStatusList[(int)Events.A0]);
		Assert.Contains("Konrad asked me to find the old master's box.", game.Run("click NotepadButton", "look"));
	}

	[Fact]
	public void ARoundTripKeepsTwoInventoriesAndTwoNotepadPages()
	{
		using GameHarness game = new GameHarness(LevelIndex.GAME, ("Ep1Rooms", Rooms));
		AddSecondInventory();
		InventoryManager.InsertItem(StringsEnum.AncientKnife, StringsEnum.AncientKnifeDescription, ResourcesEnum.AncientKnife);
		// The last argument puts the Fist into inventory 1.
		InventoryManager.InsertItem(StringsEnum.Fist, StringsEnum.None, ResourcesEnum.Fist, null, 1);
		// StudyNote level 1 already came from the starting event, so this page ends as levels 1,
		// 2. CryptNote gets 3 and then 1, in the order added.
		BlocNotesManager.AddNote(StringsEnum.StudyNote, 2);
		BlocNotesManager.AddNote(StringsEnum.CryptNote, 3);
		BlocNotesManager.AddNote(StringsEnum.CryptNote, 1);
		// This saves directly, without the menu.
		EpisodeManager.SaveGameData();

		Continue(game, AddSecondInventory);
		// Inventory 0 keeps insertion order: the starting notepad first, then the knife.
		Assert.Equal(new[] { StringsEnum.Notepad, StringsEnum.AncientKnife },
			InventoryManager.InventoryManagers.Single(i => i.Index == 0).Items.Select(i => i.GetComponent<InventoryItemBehaviour>().ItemName));
		Assert.Equal("Fist", Icon(StringsEnum.Fist, 1));
		// The Fist is restored only into inventory 1.
		Assert.Null(InventoryManager.SelectItem(StringsEnum.Fist, 0));
		Assert.Equal(StringsEnum.AncientKnifeDescription, InventoryManager.SelectItem(StringsEnum.AncientKnife, 0).GetComponent<InventoryItemBehaviour>().ItemDescription);

		BlocNotesPageBehaviour[] pages = BlocNotesManager.BlocNotesPages.Select(p => p.GetComponent<BlocNotesPageBehaviour>()).ToArray();
		Assert.Equal(new[] { StringsEnum.StudyNote, StringsEnum.CryptNote }, pages.Select(p => p.PageName));
		Assert.Equal(new[] { 1, 2 }, pages[0].NoteLevelList);
		Assert.Equal(new[] { 3, 1 }, pages[1].NoteLevelList);
	}

	[Fact]
	public void ASaveWithTypesTheBinderDoesNotAllowGoesBackToTheMainMenuWithTheErrorAndItsStep()
	{
		using GameHarness game = new GameHarness(LevelIndex.MAIN_MENU);
		MemoryStream stream = new MemoryStream();
		// The payload is a serialized ArrayList holding just a room name, Base64-encoded into the
		// key the loader reads.
		new BinaryFormatter().Serialize(stream, new ArrayList { "RoomA" });
		PlayerPrefs.SetString("Test", Convert.ToBase64String(stream.ToArray()));

		Continue(game);
		string look = game.Run("look");
		Assert.Contains("[MainMenu]", look);
		// The loader rejects the ArrayList type, and the message reports the type and the step
		// where loading stopped.
		Assert.Contains("Error in loading the game: Unexpected type in saved game: System.Collections.ArrayList Step 2.", look);
	}

	[Fact]
	public void StatisticsGoThroughTheMainMenusWrapperAndTheFeedForItsNames()
	{
		using GameHarness game = new GameHarness(LevelIndex.MAIN_MENU, ("Ep1Rooms", Rooms));
		// The wrapper is taken from the main menu. The check below shows it still exists, with its
		// component, after the game scene loads.
		GameObject wrapper = EpisodeManager.KongregateWrapperObject;
		SceneManager.LoadScene((int)LevelIndex.GAME);
		Engine.Step();
		Engine.Step();
		Assert.True(wrapper != null && wrapper.GetComponent<KongregateWrapper>() != null);

		// The Window button sends three statistics: one KONGREGATE-typed and two FACEBOOK-typed.
		EpisodeManager.IsFacebook = true;
		string clicked = game.Run("click Window");
		Assert.Contains("* page call: kongregate.stats.submit(\"WindowLooked\", 2)", clicked);
		// Splitting on the marker and skipping the text before it leaves one piece per page
		// script. Only one of the two FACEBOOK statistics yields a script.
		Assert.Single(clicked.Split("page script:").Skip(1));
		Assert.Contains("caption: 'I started playing", clicked);

		EpisodeManager.IsFacebook = false;
		// With IsFacebook off, no page script is sent at all.
		Assert.DoesNotContain("page script:", game.Run("click Window"));
	}

	[Fact]
	public void AVideoShowsOnTheCanvasStopsTheMusicAndHidesWhenItEnds()
	{
		using GameHarness game = new GameHarness(LevelIndex.GAME, ("Ep1Rooms", Rooms));
		// The wait lets MusicStudy start, so that the video's stopping it can be seen.
		game.Run("wait 1");

		string started = game.Run("click Mural", "look");
		Assert.Contains("* play: MuralVideo", started);
		Assert.Contains("Image VideoPanel: MuralVideo", started);
		Assert.Contains("* stop: MusicStudy", game.Run("wait 0.6"));
		// One more second later, the VideoPanel no longer shows the clip.
		Assert.DoesNotContain("MuralVideo", game.Run("wait 1", "look"));
	}
}
