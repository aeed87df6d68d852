/*
 * Builds rooms from XML written inline in each test and checks what the player sees. The output of
 * look and point is compared, and so are live anchors, components and event flags. Game wires a
 * master rooms file pointing to T4Rooms, together with a strings file made from name:text pairs.
 * Room and B put together room and button XML. Button finds a built button by its object name, and
 * Anchors and Min turn its RectTransform into text using the invariant culture. Ev returns a
 * reference into EventManager.EventStatusList, so tests can both read and set events.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Rooms, from the test's own XML to what the player shows.
/// </summary>
public class RoomTests
{
	/// <summary>
	/// Each "name:text" pair is split on ':' and the resulting array is passed as Format's
	/// arguments. For example "CandleComment:Unlit." becomes &lt;string
	/// name='CandleComment'&gt;Unlit.&lt;/string&gt;.
	/// </summary>
	static readonly string Strings = "<strings>" + string.Concat("CandleComment:Unlit. BellComment:Bell. RoomADark:Dark. RoomALit:Lit. EnvText1:One. EnvText2:Two. Box:Boxed."
		.Split(' ').Select(p => string.Format("<string name='{0}'>{1}</string>", p.Split(':')))) + "</strings>";

	static GameHarness Game(string rooms, params (string, string)[] more)
	{
		// The master file only names T4Rooms, so the rooms each test passes in are the only rooms
		// loaded.
		return new GameHarness(LevelIndex.GAME, new[] { ("Ep1RoomsMaster", "<rooms><file name='T4Rooms'/></rooms>"),
			("T4Rooms", "<rooms>" + rooms + "</rooms>"), ("en_Ep1Strings", Strings) }.Concat(more).ToArray());
	}

	static string Room(string name, string body, params string[] buttons)
	{
		return string.Format("<room name='{0}'>{1}<buttons>{2}</buttons></room>", name, body, string.Concat(buttons));
	}

	static string B(string name, string attributes, string actions = "")
	{
		// A default transparent icon is added only when the attributes give none.
		// descriptionString is always the name plus "Comment", which matches the Strings keys such
		// as CandleComment.
		string icon = attributes.Contains("iconResource") ? "" : "iconResource='transparentButton' ";
		return string.Format("<button nameString='{0}' descriptionString='{0}Comment' {1}{2}>{3}</button>", name, icon, attributes, actions);
	}

	const string Rug = "<button nameString='Rug' iconResource='roomAAelement1' isInteractable='false'/>";

	static RectTransform Button(string name)
	{
		// Returns null when no button under the scene background has that object name.
		CommentaryBehaviour button = EpisodeManager.SceneBackground.GetComponentsInChildren<CommentaryBehaviour>().FirstOrDefault(c => c.objectName.ToString() == name);
		return button == null ? null : (RectTransform)button.transform;
	}

	static string Anchors(Transform t)
	{
		RectTransform rt = (RectTransform)t;
		// Values are printed with at most three decimals, so 0.2625 reads "0.263" and 1/7 reads
		// "0.143".
		return string.Format(CultureInfo.InvariantCulture, "{0:0.###},{1:0.###}-{2:0.###},{3:0.###}", rt.anchorMin.x, rt.anchorMin.y, rt.anchorMax.x, rt.anchorMax.y);
	}

	static string Min(string name)
	{
		return Anchors(Button(name)).Split('-')[0];
	}

	static ref bool Ev(Events e)
	{
		// The ref return is what lets tests assign through the call, as in Ev(Events.A8) = false.
		return ref EventManager.EventStatusList[(int)e];
	}

	[Fact]
	public void ARoomIsBuiltFromItsXml()
	{
		using GameHarness game = Game(Room("RoomA", "<background resource='RoomAA' animator='RoomAAelement4Animator'/>",
			B("DoorToCrypt", "iconResource='roomAAbutton1' relX='0.5' relY='0.25' size='80x45'"),
			B("Bell", "iconResource='roomAAbutton5' absX='400' absY='90' size='40x90' animator='RoomAAbutton5Animator'"), Rug));

		string look = game.Run("look");
		Assert.Contains("Room RoomA, background RoomAA", look);
		// Carriage returns are removed so the button list can be matched with \n line breaks.
		Assert.Contains("Button DoorToCrypt\nButton Bell\nButton Rug (not interactable)", look.Replace("\r", ""));
		Assert.Equal("RoomAAelement4Animator", EpisodeManager.SceneBackground.GetComponent<Animator>().runtimeAnimatorController.name);
		Transform mask = Button("DoorToCrypt").parent;
		Assert.Equal("roomAAbutton1_Mask", mask.GetComponent<Mask>().GetComponent<Image>().sprite.name);
		// relX 0.5 and relY 0.25 place the mask's lower corner. Size 80x45 adds 0.1 on each axis,
		// so the expected values imply an 800 by 450 reference.
		Assert.Equal("0.5,0.25-0.6,0.35", Anchors(mask));
		// On the same scale, absX 400 and absY 90 give 400/800 = 0.5 and 90/450 = 0.2, and size
		// 40x90 adds 0.05 and 0.2.
		Assert.Equal("0.5,0.2-0.55,0.4", Anchors(Button("Bell")));
		Assert.Equal("RoomAAbutton5Animator", Button("Bell").GetComponent<Animator>().runtimeAnimatorController.name);
		Assert.Equal("roomAAelement1", Button("Rug").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void TheRoomStartsItsMusicStartingEventsAndSaveAndChangeRoomKeepsOrRestartsTheMusic()
	{
		string item = "<items><item name='Notepad' description='NotepadDescription' iconResource='Notepad' event='A0' isAdd='true'/></items>";
		using GameHarness game = Game(Room("RoomA", "<music resource='MusicStudy' volumedivider='2'/><savegame/><startingevent disabledif='A0'>" + item
			+ "<events><event id='A3' value='true'/></events></startingevent>", B("DoorToCrypt", "", "<changeroom roomName='RoomB'/>"))
			+ Room("RoomB", "<music resource='MusicCrypt'/>", B("DoorToStudy", "", "<changeroom roomName='RoomA' restartmusic='false'/>")));

		// The savegame element and the starting event have run by the time the harness is built,
		// before any wait.
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("Test"));
		Assert.True(Ev(Events.A3));
		Assert.Contains("play: MusicStudy", game.Run("wait 1"));
		// volumedivider 2 halves the music volume, from 1 to 0.5.
		Assert.Equal(0.5f, GameHarness.Find("AudioManager").GetComponent<AudioSource>().volume, 3);
		Assert.Contains("play: MusicCrypt", game.Run("click DoorToCrypt", "wait 1"));
		string back = game.Run("click DoorToStudy", "wait 1", "look");
		// restartmusic false means going back to RoomA plays nothing new. The notepad from the
		// starting event is still in the inventory.
		Assert.DoesNotContain("play:", back);
		Assert.Contains("Room RoomA", back);
		Assert.Contains("Inventory: Notepad\n", back.Replace("\r", ""));
	}

	[Fact]
	public void NoRefreshButtonsAreKeptAcrossARedraw()
	{
		using GameHarness game = Game(Room("RoomA", "", B("Konrad", "absX='10' norefresh='true'"), B("Candle", "", "<refreshRoom/>")));
		GameObject konrad = Button("Konrad").gameObject, candle = Button("Candle").gameObject;

		game.Run("click Candle");
		// refreshRoom destroys and rebuilds Candle, so the old object compares equal to null in
		// Unity. The norefresh Konrad is the same object as before and stays under the scene
		// background.
		Assert.True(candle == null);
		Assert.Same(konrad, Button("Konrad").gameObject);
		Assert.Same(EpisodeManager.SceneBackground.transform, konrad.transform.parent);
	}

	[Fact]
	public void EnvironmentalTextsCycleTheirStepsAndHoldBackDuringADialogue()
	{
		string step = "<step id='{0}' time='1'><consideration type='TEXT' targetButton='Konrad' rgb='255-0-0' string='EnvText{0}' waitLag='0.5'/></step>";
		using GameHarness game = Game(Room("RoomA", "<environmentaltext>" + string.Format(step, 1) + string.Format(step, 2) + "</environmentaltext>",
			B("Konrad", ""), B("Candle", "", "<consideration type='BOX' string='Box'/>"), B("Window", "", "<dialogue name='Ep1Dialogue9'/>")),
			("en_Ep1Dialogue9", "<dialogue><step id='1' name='Konrad'><text>Hi.</text></step></dialogue>"));

		// The steps take one second each, so the first text shows at once and the second by 1.2
		// seconds.
		Assert.Contains("Text: One.", game.Run("look"));
		Assert.Contains("Text: Two.", game.Run("wait 1.2", "look"));
		// A click that changes no room leaves the cycle alone.
		Assert.Contains("Text: One.", game.Run("click Candle", "wait 1", "look"));
		// While the dialogue box is open, no environmental text is created.
		Assert.DoesNotContain("ConsiderationsText(Clone)", game.Run("click Window", "wait 2", "look"));
		Assert.True(EpisodeManager.DialogBox.activeSelf);
	}

	[Fact]
	public void HoverShowsTheCommentaryAndLeavingClearsItAfterItsWaitLag()
	{
		using GameHarness game = Game(Room("RoomA", "<commentary string='RoomADark'/>", B("Candle", "waitLag='1'"), B("Bell", ""), Rug));

		// Pointing at the background shows the room commentary, and pointing at a button shows its
		// descriptionString text.
		Assert.Contains("Commentary: Dark.", game.Run("point SceneBackground"));
		Assert.Contains("Commentary: Unlit.", game.Run("point Candle"));
		// Candle's waitLag of 1 keeps its text after the pointer moves to the non-interactable
		// Rug, until just past one second.
		Assert.Contains("Text Commentary: Unlit.", game.Run("point Rug", "look"));
		Assert.DoesNotContain("Text Commentary", game.Run("wait 1.1", "look"));
		Assert.Contains("Commentary: Bell.", game.Run("point Bell"));
		// Bell has no waitLag, so its text clears as soon as the pointer leaves.
		Assert.DoesNotContain("Text Commentary", game.Run("point Rug", "look"));
		// A click on the button clears it too, the pointer still on it.
		Assert.Contains("Commentary: Bell.", game.Run("point Bell"));
		Assert.DoesNotContain("Text Commentary", game.Run("click Bell", "wait 0.2", "look"));
	}

	[Fact]
	public void PointingPlaysThePickAnimationAndLeavingRestoresTheCursor()
	{
		using GameHarness game = Game(Room("RoomA", "", B("Candle", "mouseAnimation='Konrad_Right'"), B("Bell", ""), Rug));

		// After 0.2 seconds the cursor shows the first frame of the button's own animation.
		// Without a mouseAnimation it uses the default pick animation, and over the
		// non-interactable Rug it is the plain default cursor.
		Assert.Contains("Cursor: Konrad_Right_01", game.Run("point Candle", "wait 0.2", "look"));
		Assert.Contains("Cursor: DefaultCursorPick_01", game.Run("point Bell", "wait 0.2", "look"));
		Assert.Contains("Cursor: DefaultCursor\n", game.Run("point Rug", "look").Replace("\r", ""));
		InventoryManager.InsertItem(StringsEnum.Fist, StringsEnum.None, ResourcesEnum.Fist);
		// With an item held the cursor stays ObjectSelectedCursor, even after the pointer leaves
		// the button.
		Assert.Contains("Cursor: ObjectSelectedCursor", game.Run("click Fist", "point Candle", "wait 0.2", "point Rug", "look"));
	}

	[Fact]
	public void AClickRunsEachOfTheButtonsActions()
	{
		using GameHarness game = Game(Room("RoomA", "", B("Desk", "", "<consideration type='BOX' string='Box'/><items><item name='AncientKnife' "
			+ "description='AncientKnifeDescription' iconResource='AncientKnife' event='A4' isAdd='true'/></items><notes><note noteName='PortraitNote'/>"
			+ "</notes><events><event id='A7' value='true'/></events><soundfx resource='BellSound'/><startmusic resource='MusicOrgan'/><openurl url='https://example.com/'/>"
			+ "<statistics><statistic name='Desk' value='3' type='KONGREGATE'/></statistics><savegame/><zoomimage resource='PortraitZoom'>Zoomed.</zoomimage>"
			+ "<startvideo resource='MuralVideo'/>"),
			B("Crack", "", "<instantiateprefab resource='ArrowPrefab' createNew='false'/>"), B("Coffin", "", "<instantiateprefab resource='ArrowPrefab' createNew='true'/>"),
			B("Leaflet", "objectInteraction='false'", "<events><event id='A12' value='true'/></events>")));
		// The wrapper object is created so that the statistics action has a component to send its
		// submit call through.
		EpisodeManager.KongregateWrapperObject = new GameObject("Wrapper");
		EpisodeManager.KongregateWrapperObject.AddComponent<KongregateWrapper>();

		// createNew false reuses a single instance however often Crack is clicked, while createNew
		// true adds one per click. That gives 1 + 2 = 3 instances.
		game.Run("click Crack", "click Crack", "click Coffin", "click Coffin");
		Assert.Equal(3, EpisodeManager.InstantiatedList.Count(go => go.name == "ArrowPrefab(Clone)"));
		// One click on Desk runs every listed action: box, item, note, event, sound, music, link,
		// statistic, save, zoom image and video.
		string said = game.Run("click Desk", "wait 1", "look");
		foreach (string s in new[] { "sound: BellSound", "open url: https://example.com/", "page call: kongregate.stats.submit(\"Desk\", 3)", "play: MusicOrgan",
			"sound: WritingSound", "ConsiderationsBox/Text: Boxed.", "Text: Zoomed.", "Image PictureImage: PortraitZoom", "Inventory: AncientKnife" })
			Assert.Contains(s, said);
		Assert.True(Ev(Events.A7));
		Assert.Equal("MuralVideo", GameHarness.Find("VideoPanel").GetComponent<RawImage>().texture.name);
		Assert.NotEqual(string.Empty, PlayerPrefs.GetString("Test"));

		// objectInteraction false: the click only drops the held item.
		game.Run("click AncientKnife", "click Leaflet");
		Assert.Null(InventoryManager.Selected);
		Assert.False(Ev(Events.A12));
		game.Run("click Leaflet");
		Assert.True(Ev(Events.A12));
	}

	[Fact]
	public void ATextConsiderationFollowsItsTargetInItsColourThenHides()
	{
		using GameHarness game = Game(Room("RoomA", "", B("Konrad", "absX='400' absY='90'"),
			B("Candle", "", "<consideration type='TEXT' targetButton='Konrad' rgb='255-0-0' string='Box' waitLag='1'/>"),
			B("Bell", "", "<consideration type='TEXT' targetButton='Candle' rgb='255-0-0' string='EnvText1' waitLag='0.5'/>")));

		Assert.Contains("Text ConsiderationsText(Clone)/Text: Boxed.", game.Run("click Candle", "look"));
		// Child 1 of the created object holds the text, in the red given by rgb 255-0-0, and its
		// DialogueTextBehaviour is enabled.
		GameObject text = GameHarness.Find("ConsiderationsText(Clone)").transform.GetChild(1).gameObject;
		Assert.Equal(Color.red, text.GetComponent<Text>().color);
		Assert.True(text.GetComponent<DialogueTextBehaviour>().enabled);
		Assert.DoesNotContain("ConsiderationsText(Clone)", game.Run("wait 1.1", "look"));

		// Shown again after a newer remark, a remark stays for its new time, and no longer.
		game.Run("click Candle");
		ConsiderationsTextManager remark = GameHarness.Find<ConsiderationsTextManager>();
		game.Run("click Bell");
		// Candle's remark is shown again with a 1 second time after Bell's newer remark. At 0.6
		// seconds only it is on screen, and at 1.2 seconds it is gone, so no earlier timer keeps
		// it longer.
		remark.ShowText("Again.", StringsEnum.Konrad, Color.red, "1");
		string shown = game.Run("wait 0.6", "look");
		Assert.Contains("Text: Again.", shown);
		Assert.DoesNotContain("One.", shown);
		Assert.DoesNotContain("ConsiderationsText(Clone)", game.Run("wait 0.6", "look"));
	}

	[Fact]
	public void ChangePositionMovesTheButtonOnTheNextRedraw()
	{
		using GameHarness game = Game(Room("RoomA", "<counterconfig resetValue='0' maxValue='9' isCounter='true'/>",
			B("Bell", "position='100;45'", "<setcounter/><changeposition name='Bell' absolute='200;90' counterMultiplier='10;-4,5'/>"),
			B("Desk", "absX='400' absY='90'"), B("Candle", "", "<changeposition name='Desk' counterMultiplier='8;0'/><refreshRoom/>")));

		// position 100;45 gives 100/800 = 0.125 and 45/450 = 0.1.
		Assert.Equal("0.125,0.1", Min("Bell"));
		game.Run("click Bell");
		// The new position is only applied on a redraw, so a click without refreshRoom leaves Bell
		// where it was.
		Assert.Equal("0.125,0.1", Min("Bell"));
		game.Run("click Candle");
		// With the counter at 1, Bell goes to 200 + 10*1 = 210, so 210/800 = 0.2625 reads "0.263",
		// and 90 - 4.5*1 = 85.5, so 85.5/450 = 0.19. Desk goes to 400 + 8*1 = 408, which is 0.51.
		Assert.Equal("0.263,0.19", Min("Bell"));
		Assert.Equal("0.51,0.2", Min("Desk"));
		game.Run("click Bell", "click Candle");
		// With the counter at 2: 200 + 20 = 220 gives 0.275, and 90 - 9 = 81 gives 0.18.
		Assert.Equal("0.275,0.18", Min("Bell"));
	}

	[Fact]
	public void TheRoomCounterRunsItsConfigAtMaxValueInsteadOfTheButtonsActions()
	{
		string own = "<events><event id='A8' value='true'/></events>";
		using GameHarness game = Game(Room("RoomA", "<counterconfig resetValue='0' maxValue='2' isCounter='true' resetXml='true'><events><event id='A5' value='true'/>"
			+ "</events></counterconfig><startingevent><events><event id='A9' value='true'/></events></startingevent>",
			B("Bell", "", "<setcounter/>" + own), B("DoorToCrypt", "", "<changeroom roomName='RoomB'/>"))
			+ Room("RoomB", "<counterconfig resetValue='0' maxValue='3' isCounter='false'><events><event id='A6' value='true'/></events></counterconfig>",
			B("Clock", "", "<setcounter value='5'/>" + own), B("Coffin", "", "<setcounter value='3'/>" + own)));

		// The first click brings the counter to 1, below maxValue 2, so the button's own A8 action
		// runs.
		game.Run("click Bell");
		Assert.True(Ev(Events.A8));
		Ev(Events.A8) = Ev(Events.A9) = false;
		// Reaching 2 runs the config's events in place of the button's actions. resetXml then
		// restarts the room, which sets A9 again.
		game.Run("click Bell");
		Assert.True(Ev(Events.A5));
		Assert.False(Ev(Events.A8));
		Assert.True(Ev(Events.A9)); // resetXml started the room again

		// In RoomB isCounter is false and setcounter sets the value directly. 5 does not trigger
		// the config for maxValue 3, but exactly 3 does, and then the button's own action is
		// skipped.
		game.Run("click DoorToCrypt", "click Clock");
		Assert.False(Ev(Events.A6));
		Assert.True(Ev(Events.A8));
		Ev(Events.A8) = false;
		game.Run("click Coffin");
		Assert.True(Ev(Events.A6));
		Assert.False(Ev(Events.A8));
	}

	[Fact]
	public void AStartingEventThatReachesTheCounterKeepsItsActionsAndSkipsNoClick()
	{
		using GameHarness game = Game(Room("RoomA", "<counterconfig resetValue='0' maxValue='1' isCounter='true'><events><event id='A5' value='true'/></events>"
			+ "</counterconfig><startingevent><setcounter/><events><event id='A9' value='true'/></events></startingevent>",
			B("Bell", "", "<events><event id='A8' value='true'/></events>")));

		// The starting event reaches maxValue 1 on its own, yet both the config events and the
		// starting event's A9 run.
		Assert.True(Ev(Events.A5));
		Assert.True(Ev(Events.A9));
		game.Run("click Bell");
		Assert.True(Ev(Events.A8));
	}

	[Fact]
	public void TheGlobalCounterRunsTheGlobalEventAtItsMaxValue()
	{
		using GameHarness game = Game(Room("RoomA", "<globalevent counterResetValue='0' counterMaxValue='2' isCounter='true'>"
			+ "<events><event id='A10' value='true'/></events></globalevent>", B("Window", "", "<setglobalcounter/><events><event id='A11' value='true'/></events>")));

		// The first click counts to 1 and runs the button's actions. The second reaches 2, which
		// runs the global event instead.
		game.Run("click Window");
		Assert.True(Ev(Events.A11));
		Ev(Events.A11) = false;
		game.Run("click Window");
		Assert.True(Ev(Events.A10));
		Assert.False(Ev(Events.A11));
	}

	[Fact]
	public void TheFirstActiveBackgroundAndCommentaryWinWithCommaAsAndPlusAsOr()
	{
		using GameHarness game = Game(Room("RoomA", "<background resource='RoomBA' activeif='A1,A2'/><background resource='RoomAA' animator='RoomAAelement4Animator'/>"
			+ "<background resource='RoomBB'/><commentary string='RoomALit' activeif='A1+A2'/><commentary string='RoomADark'/>", B("Candle", "", "<refreshRoom/>")));

		// With neither A1 nor A2 set, the first background needs both and fails, so RoomAA, the
		// next one, wins. Later entries are never tried.
		Assert.Contains("background RoomAA", game.Run("look"));
		Assert.Contains("Commentary: Dark.", game.Run("point SceneBackground"));
		// Setting A2 alone satisfies the "+" commentary but not the "," background.
		Ev(Events.A2) = true;
		Assert.Contains("background RoomAA", game.Run("click Candle", "look"));
		Assert.Contains("Commentary: Lit.", game.Run("point SceneBackground"));
		Ev(Events.A1) = true;
		// RoomBA has no animator attribute, so the redraw leaves the background with no Animator.
		Assert.Contains("background RoomBA", game.Run("click Candle", "look"));
		Assert.Null(EpisodeManager.SceneBackground.GetComponent<Animator>());
	}

	[Fact]
	public void DecimalsReadAlikeWithAPointOrACommaWhateverTheSystemsCulture()
	{
		// The same values must be parsed in a culture with a decimal point and in one with a
		// decimal comma.
		foreach (string culture in new[] { "en-US", "de-DE" })
			GameHarness.InCulture(culture, () =>
			{
				string step = "<step id='{0}' time='0.5'><consideration type='TEXT' targetButton='Bell' rgb='255-0-0' string='EnvText{0}'/></step>";
				using GameHarness game = Game(Room("RoomA", "<counterconfig resetValue='0' maxValue='9' isCounter='true'/><environmentaltext>"
					+ string.Format(step, 1) + string.Format(step, 2) + "</environmentaltext>",
					B("Candle", "relX='0.5' relY='0.25' waitLag='0,5'", "<setcounter/><changeposition name='Candle' counterMultiplier='40.5;0'/><refreshRoom/>"),
					B("Bell", "")),
					("Ep1ObjectInteractions", "<items><item name='Fist'><interaction name='Bell'><commentary waitLag='0,5'>Hm.</commentary></interaction></item></items>"));

				Assert.Equal("0.5,0.25", Min("Candle"));
				Assert.Equal(0.5f, Button("Candle").GetComponent<CommentaryBehaviour>().waitLag);
				game.Run("click Candle");
				// With the counter at 1, Candle moves from 0.5*800 = 400 to 440.5, and 440.5/800 =
				// 0.5506 reads "0.551". This shows "40.5" was read as forty and a half.
				Assert.Equal("0.551,0.25", Min("Candle"));
				Assert.Contains("Text: Two.", game.Run("wait 0.6", "look"));
				InventoryManager.InsertItem(StringsEnum.Fist, StringsEnum.None, ResourcesEnum.Fist);
				// The interaction's waitLag "0,5" is read as half a second, so "Hm." is gone by
				// 0.6 seconds.
				Assert.Contains("Commentary: Hm.", game.Run("click Fist", "click Bell", "look"));
				Assert.DoesNotContain("Hm.", game.Run("wait 0.6", "look"));
			});
	}

	[Fact]
	public void MissingOrMalformedAttributesTakeTheirDefaults()
	{
		using GameHarness game = Game(Room("RoomA", "", B("Bell", "size='big' isInteractable='maybe' animator='NoSuch'"), B("Candle", "size='20x45'")));

		// A size that does not parse falls back to 64x64: 64/800 = 0.08 and 64/450 reads "0.142".
		// An unknown animator adds no Animator, and "maybe" still leaves the button clickable.
		Assert.Equal("0,0-0.08,0.142", Anchors(Button("Bell")));
		Assert.Equal("0,0-0.025,0.1", Anchors(Button("Candle")));
		Assert.Null(Button("Bell").GetComponent<Animator>());
		Assert.Null(Button("Candle").GetComponent<Animator>());
		// With no waitLag attribute, waitLag is 0.
		Assert.Equal(0f, Button("Candle").GetComponent<CommentaryBehaviour>().waitLag);
		Assert.Contains("You click Bell", game.Run("click Bell"));
	}
}
