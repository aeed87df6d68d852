/*
 * Each test builds a GameHarness through Game, which loads any extra named XML resources ahead of
 * the shared room list, the Talk dialogue and the object interactions. It then drives the scene
 * with click, wait and look commands through Run, and checks the returned output and the scene
 * objects. Events, PlayerPrefs and the managers are static, so tests set them directly before
 * running commands. The skull tests all enter the minigame through StartSkulls.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Dialogues (steps, names, portraits, texts, paged choices, actions, each step's own actions) and
/// the skulls minigame, from XML of the tests' own.
/// </summary>
public class DialogueTests
{
	/// <summary>
	/// Coffin shows only while A2 is set. The counter config's SkullsWinText box is the one the
	/// tests expect when a step sets the counter to 2.
	/// </summary>
	const string Rooms = "<rooms><room name=\"RoomA\"><background resource=\"RoomAA\"/>"
		+ "<counterconfig resetValue=\"0\" maxValue=\"2\" isCounter=\"false\"><consideration type=\"BOX\" string=\"SkullsWinText\"/></counterconfig><buttons>"
		+ "<button nameString=\"Konrad\" descriptionString=\"None\" iconResource=\"Konrad_Left_01\" absX=\"200\" absY=\"30\" size=\"100x250\"><dialogue name=\"Talk\"/></button>"
		+ "<button nameString=\"SkullAltar\" descriptionString=\"None\" iconResource=\"roomABbutton2\"/>"
		+ "<button nameString=\"Coffin\" descriptionString=\"None\" iconResource=\"transparentButton\" activeif=\"A2\"/>"
		+ "</buttons></room><room name=\"RoomB\"><background resource=\"RoomBB\"/></room></rooms>";

	/// <summary>
	/// Torch on SkullAltar opens the skulls, whose win shows SkullsWinText, plays its sound, adds
	/// the Phylactery and removes the Torch. Phylactery on Coffin opens them again, with a dialogue
	/// as the only win action.
	/// </summary>
	const string Minigame = "<items><item name=\"Torch\"><interaction name=\"SkullAltar\"><minigame resource=\"SkullsMinigame\" options=\"6;1\">"
		+ "<consideration type=\"BOX\" string=\"SkullsWinText\"/><soundfx resource=\"SkullsWinSound\"/><items>"
		+ "<item name=\"Phylactery\" description=\"PhylacteryDescription\" iconResource=\"Phylactery\" event=\"A24\" isAdd=\"true\"/>"
		+ "<item name=\"Torch\" description=\"TorchDescription\" iconResource=\"Torch\" event=\"A25\" isAdd=\"false\"/>"
		+ "</items></minigame></interaction></item><item name=\"Phylactery\"><interaction name=\"Coffin\">"
		+ "<minigame resource=\"SkullsMinigame\" options=\"1\"><dialogue name=\"Talk\"/></minigame></interaction></item></items>";

	/// <summary>
	/// cond is inserted raw after the tag name, so it must start with a space, and step attributes
	/// follow the same rule. A null go leaves goto out, so Choice("End", "CLOSE") gives
	/// &lt;choice&gt;&lt;text&gt;End&lt;/text&gt;&lt;action&gt;CLOSE&lt;/action&gt;&lt;/choice&gt;.
	/// </summary>
	static string Choice(string text, string action, string go = null, string cond = "")
	{
		return "<choice" + cond + "><text>" + text + "</text><action>" + action + "</action>" + (go == null ? "" : "<goto>" + go + "</goto>") + "</choice>";
	}

	static string Step(int id, string inner, string attributes = "")
	{
		return "<step id=\"" + id + "\"" + attributes + ">" + inner + "</step>";
	}

	/// <summary>
	/// The defaults are red text at "0,5;0,25", which the tests read back as the relative position
	/// (0.5, 0.25): comma decimals, with a semicolon between x and y.
	/// </summary>
	static string Text(string text, string rgb = "255-0-0", string position = "0,5;0,25")
	{
		return "<text rgb=\"" + rgb + "\" position=\"" + position + "\">" + text + "</text>";
	}

	/// <summary>
	/// The talk steps are wrapped in a dialogue element under en_Talk, which both Konrad's button
	/// and StartDialogue("Talk") open.
	/// </summary>
	static GameHarness Game(string talk, params (string, string)[] more)
	{
		return new GameHarness(LevelIndex.GAME, more.Concat(new[] { ("Ep1Rooms", Rooms), ("en_Talk", "<dialogue>" + talk + "</dialogue>"), ("Ep1ObjectInteractions", Minigame) }).ToArray());
	}

	static bool Open()
	{
		return EpisodeManager.DialogBox.activeSelf;
	}

	[Fact]
	public void AStepShowsItsNamePortraitAndColouredTextsAndOneChoiceGoesOnTheNextButton()
	{
		using GameHarness game = Game(
			Step(1, Text(" Hello,\n   you.") + "<options>" + Choice("On", "GOTO", "2") + Choice("Off", "CLOSE", null, " activeif=\"A2\"") + "</options>", " name=\"Konrad\" portrait=\"KonradPortrait\"")
			+ Step(2, Text("Bye.", "0-0-255", "0;0") + "<options>" + Choice("End", "CLOSE") + "</options>"));

		// Off needs A2, which is unset, so step 1 has one visible choice, shown as the Next button
		// rather than an option list.
		string shown = game.Run("click Konrad", "wait 0.1", "look");
		Assert.Contains("Text NameContainer/Text: Konrad", shown);
		Assert.Contains("Image PortraitContainer/Image: KonradPortrait", shown);
		Assert.Contains("Text DialogueText(Clone)/Text: Hello,\n    you.", shown.Replace("\r", ""));
		Assert.Contains("Button Next", shown);
		Text text = GameHarness.Find("DialogueText(Clone)").GetComponentInChildren<Text>();
		Assert.Equal(Color.red, text.color);
		RelativePositionBehaviour placed = text.transform.parent.GetComponent<RelativePositionBehaviour>();
		Assert.True(placed.enabled);
		Assert.Equal(new Vector2(0.5f, 0.25f), placed.RelativePosition);

		shown = game.Run("click Next", "wait 0.1", "look");
		Assert.DoesNotContain("NameContainer/Text", shown);
		Assert.DoesNotContain("KonradPortrait", shown);
		Assert.Contains("Text DialogueText(Clone)/Text: Bye.", shown);
		Assert.Equal(Color.blue, GameHarness.Find("DialogueText(Clone)").GetComponentInChildren<Text>().color);

		game.Run("click Next", "wait 0.1");
		Assert.False(Open());
		Assert.False(RoomsManager.BlockEnvironmentalText);
	}

	[Fact]
	public void WithoutANameTextTheTextsFollowTheButtonOfThatName()
	{
		using GameHarness game = Game(Step(1, Text("Here."), " name=\"Konrad\""));
		// With no name text, the texts follow the scene button named Konrad: DialogueTextBehaviour
		// is on, relative placement is off, and the pivot is at bottom centre (0.5, 0).
		GameHarness.Find<DialogueManager>().nameText = null;

		game.Run("click Konrad", "wait 0.1");
		GameObject text = GameHarness.Find("DialogueText(Clone)");
		Assert.True(text.GetComponent<DialogueTextBehaviour>().enabled);
		Assert.False(text.GetComponent<RelativePositionBehaviour>().enabled);
		Assert.Equal(new Vector2(0.5f, 0f), ((RectTransform)text.transform).pivot);
	}

	[Fact]
	public void WithNoPortraitAtAllTheTextsStillShowInTheirPlaceWhateverTheSystemsCulture()
	{
		// German culture writes decimals with a comma, so this checks that "0,5;0,25" still gives
		// (0.5, 0.25), here also with no default portrait.
		GameHarness.InCulture("de-DE", () =>
		{
			using GameHarness game = Game(Step(1, Text("Hi.")));
			GameHarness.Find<DialogueManager>().defaultPortrait = null;

			Assert.Contains("Text DialogueText(Clone)/Text: Hi.", game.Run("click Konrad", "wait 0.1", "look"));
			Assert.Equal(new Vector2(0.5f, 0.25f), GameHarness.Find("DialogueText(Clone)").GetComponent<RelativePositionBehaviour>().RelativePosition);
		});
	}

	[Fact]
	public void ManyChoicesArePagedFourToAPageWithArrows()
	{
		string choices = string.Concat(Enumerable.Range(1, 10).Select(i => Choice("C" + i, "CLOSE")));
		using GameHarness game = Game(Step(1, "<options>" + choices + Choice("Hidden", "CLOSE", null, " disabledif=\"A1\"") + "</options>"));
		EventManager.EventStatusList[(int)Events.A1] = true;
		game.Run("click Konrad", "wait 0.1");

		string[] Page() => GameHarness.Find("OptionPanel").GetComponentsInChildren<Button>().Select(b => b.GetComponentInChildren<Text>().text).ToArray();
		// Each page holds four buttons, arrows included. The first page has three choices and >,
		// middle pages have < with two choices and >, and the last page has < with the rest, so 3
		// + 2 + 2 + 3 makes the ten.
		Assert.Equal(new[] { "C1", "C2", "C3", ">" }, Page());
		game.Run("click >");
		Assert.Equal(new[] { "<", "C4", "C5", ">" }, Page());
		game.Run("click >");
		Assert.Equal(new[] { "<", "C6", "C7", ">" }, Page());
		game.Run("click >");
		Assert.Equal(new[] { "<", "C8", "C9", "C10" }, Page());
		game.Run("click <", "click <", "click <");
		Assert.Equal(new[] { "C1", "C2", "C3", ">" }, Page());
		Assert.False(GameHarness.Find("Next").activeSelf);
	}

	[Fact]
	public void TheChoiceActionsGoToAStepARoomAVideoAPrefabOrAScene()
	{
		string close = "<options>" + Choice("End", "CLOSE") + "</options>";
		using GameHarness game = Game(
			Step(1, "<options>" + Choice("Go", "GOTO_RANDOM", "2-3") + "</options>") + Step(2, Text("Two.") + close) + Step(3, Text("Three.") + close),
			("en_Room", "<dialogue>" + Step(1, "<options>" + Choice("Go", "GOTO_ROOM", "RoomB") + "</options>") + "</dialogue>"),
			("en_Video", "<dialogue>" + Step(1, "<options>" + Choice("Go", "START_VIDEO", "MuralVideo") + "</options>") + "</dialogue>"),
			("en_Prefab", "<dialogue>" + Step(1, "<options>" + Choice("Go", "START_PREFAB", "ArrowPrefab") + "</options>") + "</dialogue>"),
			("en_Odd", "<dialogue>" + Step(1, Text("Odd.") + "<options>" + Choice("Jump", "JUMP", "2") + Choice("End", "CLOSE") + "</options>") + "</dialogue>"),
			("en_Exit", "<dialogue>" + Step(1, "<options>" + Choice("Go", "EXIT", "1") + "</options>") + "</dialogue>"));

		// GOTO_RANDOM with "2-3" lands on step 2 or 3, so either text matches. Each of those steps
		// has one choice, which Next takes.
		Assert.Matches("Text: (Two|Three)\\.", game.Run("click Konrad", "wait 0.1", "click Next", "look"));
		game.Run("click Next");
		Assert.False(Open());

		// StartDialogue takes the name without the en_ prefix. JUMP is no known action: an
		// ArgumentException shows and the dialogue stays on its step, so End still closes it.
		DialogueManager.StartDialogue("Odd");
		string shown = game.Run("wait 0.1", "click Jump", "look");
		Assert.Contains("exception: ArgumentException", shown);
		Assert.Contains("Text: Odd.", shown);
		game.Run("click End");

		DialogueManager.StartDialogue("Prefab");
		Assert.Contains("Image ArrowPrefab(Clone): ArrowSprite", game.Run("wait 0.1", "click Next", "look"));
		Assert.False(Open());

		DialogueManager.StartDialogue("Video");
		game.Run("wait 0.1", "click Next");
		Assert.False(Open());
		Assert.Equal("MuralVideo", EpisodeManager.VideoCanvas.GetComponentInChildren<RawImage>(true).texture.name);
		Assert.True(EpisodeManager.VideoCanvas.activeSelf);
		game.Run("wait 1.2");
		Assert.False(EpisodeManager.VideoCanvas.activeSelf); // its 1 s sound track is over

		DialogueManager.StartDialogue("Room");
		game.Run("wait 0.1", "click Next", "wait 2");
		Assert.Equal("RoomB", EpisodeManager.ActiveRoomName);

		DialogueManager.StartDialogue("Exit");
		Assert.Contains("scene: MainMenu", game.Run("wait 0.1", "click Next"));
	}

	[Fact]
	public void AStepRunsItsOwnActions()
	{
		using GameHarness game = Game("<step id=\"1\"><refreshRoom/><soundfx resource=\"BellSound\"/><startmusic resource=\"MusicOrgan\"/>"
			+ "<events><event id=\"A3\" value=\"true\"/></events><notes><note noteName=\"StudyNote\" noteNumber=\"1\"/></notes><setcounter value=\"2\"/>"
			+ "<items><item name=\"Torch\" description=\"TorchDescription\" iconResource=\"Torch\" event=\"A4\" isAdd=\"true\"/></items>"
			+ "<statistics><statistic name=\"Talked\" value=\"1\" type=\"KONGREGATE\"/></statistics></step>");
		// The KONGREGATE statistic goes through this wrapper and shows as a page call. A2 is set
		// first so that the step's refreshRoom brings in the Coffin.
		EpisodeManager.KongregateWrapperObject = new GameObject("Kongregate");
		EpisodeManager.KongregateWrapperObject.AddComponent<KongregateWrapper>();
		EventManager.EventStatusList[(int)Events.A2] = true;

		DialogueManager.StartDialogue("Talk");
		// Every step action runs as the step opens, with no click. setcounter 2 brings up the
		// counter config's box, and the open dialogue blocks room texts.
		string shown = game.Run("wait 1", "look");
		Assert.Contains("Button Coffin", shown);
		Assert.Contains("sound: BellSound", shown);
		Assert.Contains("play: MusicOrgan", shown);
		Assert.Contains("Inventory: Torch", shown);
		Assert.Contains("page call: kongregate.stats.submit(\"Talked\", 1)", shown);
		Assert.Contains("A small box rises", shown);
		Assert.True(EventManager.EventStatusList[(int)Events.A3]);
		Assert.Contains(BlocNotesManager.BlocNotesPages, p => p.GetComponent<BlocNotesPageBehaviour>().PageName == StringsEnum.StudyNote);
		Assert.True(RoomsManager.BlockEnvironmentalText);
	}

	[Fact]
	public void BlockTextsFalseLetsTheRoomTextsShowDuringTheDialogue()
	{
		using GameHarness game = new GameHarness(LevelIndex.GAME, ("en_Talk", "<dialogue blockTexts=\"false\">" + Step(1, Text("Hi.")) + "</dialogue>"));
		DialogueManager.StartDialogue("Talk");
		Assert.Contains("Text: Mind the dark.", game.Run("wait 10", "look"));
	}

	static string StartSkulls(GameHarness game)
	{
		// The Torch goes straight into the inventory, is held with one click and is used on
		// SkullAltar. The result is the look taken 0.1 s later.
		InventoryManager.InsertItem(StringsEnum.Torch, StringsEnum.TorchDescription, ResourcesEnum.Torch);
		return game.Run("wait 0.1", "click Torch", "click SkullAltar", "wait 0.1", "look");
	}

	[Fact]
	public void TheSkullsFirstRunPlaysItsDialogueWithTheMinigameHiddenElseItsMusic()
	{
		using GameHarness game = Game("");
		string shown = StartSkulls(game);
		Assert.Contains("Watch their eyes light up", shown);
		Assert.DoesNotContain("Button Skull0", shown);

		shown = game.Run("click Next", "wait 2", "look");
		Assert.False(Open());
		Assert.Contains("Button Skull0", shown);
		Assert.Contains("play: SkullsMusic", shown);
		// Closing the intro dialogue records the first run in PlayerPrefs, which survives Restart,
		// so the next game goes straight to the music. ResetMinigamesOptions brings the dialogue
		// back.
		Assert.Equal("False", PlayerPrefs.GetString(SkullsMinigameBehaviour.FirstRunPrefString));

		game.Restart(LevelIndex.GAME);
		shown = StartSkulls(game) + game.Run("wait 2");
		Assert.False(Open());
		Assert.Contains("play: SkullsMusic", shown);

		OptionsManager.ResetMinigamesOptions();
		game.Restart(LevelIndex.GAME);
		Assert.Contains("Watch their eyes light up", StartSkulls(game));
	}

	static void NotFirstRun()
	{
		PlayerPrefs.SetString(SkullsMinigameBehaviour.FirstRunPrefString, "False");
	}

	static string Clicks(GameHarness game, params int[] skulls)
	{
		// Clicks(game, 0, 5) runs click Skull0, then click Skull5, and returns their output.
		return game.Run(skulls.Select(i => "click Skull" + i).ToArray());
	}

	[Fact]
	public void AWrongSkullPlaysItsSoundShowsTryAgainOverKonradAndClosesTheMinigame()
	{
		using GameHarness game = Game("");
		NotFirstRun();
		// The skulls are not interactable while the eyes light the sequence; after 2 s the light
		// is gone.
		Assert.Contains("Button Skull0 (not interactable) with EyesLight(Clone)", StartSkulls(game));
		Assert.DoesNotContain("EyesLight", game.Run("wait 2", "look"));

		// The first round needs two skulls, 0 then 5. The first click plays nothing, and the
		// second plays the correct sound and lights the next sequence.
		string shown = Clicks(game, 0);
		Assert.DoesNotContain("Skulls", shown);
		shown = Clicks(game, 5) + game.Run("look");
		Assert.Contains("sound: SkullsCorrectSound", shown);
		Assert.Contains("Button Skull0 (not interactable) with EyesLight(Clone)", shown);

		// The third skull of the next round should be 2. Clicking 3 plays the wrong sound, shows
		// the retry text, closes the minigame and leaves A2 unset.
		shown = game.Run("wait 3") + Clicks(game, 0, 5, 3) + game.Run("look");
		Assert.Contains("sound: SkullsWrongSound", shown);
		Assert.Contains("Text ConsiderationsText(Clone)/Text: Wrong skull. Try again.", shown);
		Assert.DoesNotContain("Button Skull0", shown);
		Assert.False(EventManager.EventStatusList[(int)Events.A2]);
	}

	[Fact]
	public void SixRoundsSolveTheSkullsAndRunTheWinActions()
	{
		using GameHarness game = Game(Step(1, Text("Won.")));
		NotFirstRun();
		StartSkulls(game);
		// Round r asks for the first r skulls of this order, with r from 2 to 7: six rounds, each
		// after a 6 s wait for the eyes.
		int[] sequence = { 0, 5, 2, 3, 1, 4, 0 };
		string shown = "";
		for (int round = 2; round <= 7; round++)
			shown = game.Run("wait 6") + Clicks(game, sequence.Take(round).ToArray()) + game.Run("wait 0.1", "look");

		// The win sets A2, which Coffin's activeif needs, and runs the node's box, sound and item
		// actions.
		Assert.True(EventManager.EventStatusList[(int)Events.A2]);
		Assert.Contains("Text: The skulls are quiet. Well done!", shown);
		Assert.Contains("Button Coffin", shown);
		Assert.Contains("A small box rises", shown);
		Assert.Contains("Inventory: Phylactery", shown);
		Assert.Contains("sound: SkullsWinSound", shown);
		Assert.DoesNotContain("Button Skull0", shown);

		// Another minigame node whose win action is a dialogue, solved by the skulls' own calls.
		game.Run("click Phylactery", "click Coffin", "wait 0.1");
		// ClickSkull is called directly, with no waits between rounds, and still solves the
		// minigame; the win opens the Talk dialogue.
		SkullsMinigameBehaviour skulls = GameHarness.Find<SkullsMinigameBehaviour>();
		for (int round = 2; round <= 7; round++)
			foreach (int skull in sequence.Take(round))
				skulls.ClickSkull(skull);
		Assert.Contains("Text DialogueText(Clone)/Text: Won.", game.Run("wait 0.1", "look"));
	}
}
