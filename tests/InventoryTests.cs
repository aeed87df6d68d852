/*
 * Each test starts the game scene with Start, which loads four XML resources of its own: room
 * buttons that give or take items, interactions between a held item and a target, click actions
 * for an item, and examine entries. Commands run through Run, and the tests check the look output,
 * the static InventoryManager state, the cursor name and the scene objects. Items come in by
 * clicking the Desk or Window buttons, whose item nodes add them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The inventory: items from XML, holding and dropping, using an item on a room button, combining
/// two items, an item's own click actions and examine mode, from XML of their own.
/// </summary>
public class InventoryTests
{
	/// <summary>
	/// Desk gives AncientKnife and WoodPoles to inventory 0, and Window gives the Torch to
	/// inventory 1 with a 2 s waitLag. Clock takes the knife and the Torch away again.
	/// </summary>
	const string Rooms = "<rooms><room name='RoomA'><background resource='RoomAA'/><buttons>"
		+ "<button nameString='Desk' descriptionString='DeskComment' iconResource='transparentButton'><items>"
		+ "<item name='AncientKnife' description='AncientKnifeDescription' iconResource='AncientKnife' event='A4' isAdd='true'/>"
		+ "<item name='WoodPoles' description='WoodPolesDescription' iconResource='WoodPoles' event='A5' isAdd='true'/></items></button>"
		+ "<button nameString='Window' descriptionString='WindowComment' iconResource='transparentButton'><items>"
		+ "<item name='Torch' description='TorchDescription' iconResource='Torch' event='A6' isAdd='true' inventoryIndex='1' waitLag='2'/></items></button>"
		+ "<button nameString='Clock' descriptionString='ClockComment' iconResource='transparentButton'><items>"
		+ "<item name='AncientKnife' description='AncientKnifeDescription' iconResource='AncientKnife' event='A18Remove1' isAdd='false'/>"
		+ "<item name='Torch' description='TorchDescription' iconResource='Torch' event='A19Remove1' isAdd='false' inventoryIndex='1'/></items></button>"
		+ "<button nameString='Bell' descriptionString='BellComment' iconResource='transparentButton'><consideration type='BOX'>Ding.</consideration></button>"
		+ "<button nameString='Leaflet' descriptionString='LeafletComment' iconResource='transparentButton' objectInteraction='false'><consideration type='BOX'>Read.</consideration></button>"
		+ "<button nameString='Candle' descriptionString='CandleComment' iconResource='transparentButton'/>"
		+ "<button nameString='Portrait' descriptionString='PortraitComment' iconResource='transparentButton' isArrow='ArrowSprite'/>"
		+ "</buttons></room></rooms>";

	/// <summary>
	/// These are the interactions of a held AncientKnife. On Portrait it runs a chain of actions,
	/// and on WoodPoles it shows a box and removes the poles. Two Candle nodes are gated on A11 so
	/// that only one applies per use, and default answers any other target.
	/// </summary>
	const string Interactions = "<items><item name='AncientKnife'>"
		+ "<interaction name='Portrait'><soundfx resource='DoorSound'/><zoomimage resource='PortraitZoom'>Cut.</zoomimage>"
		+ "<commentary waitLag='1'>Hm.</commentary><consideration type='BOX'>I cut it.</consideration><events><event id='A10' value='true'/></events>"
		+ "<items><item name='Torch' description='TorchDescription' iconResource='Torch' event='A21Add2' isAdd='true'/></items>"
		+ "<instantiateprefab resource='ArrowPrefab' createNew='true'/></interaction>"
		+ "<interaction name='WoodPoles'><consideration type='BOX'>Combined.</consideration>"
		+ "<items><item name='WoodPoles' description='WoodPolesDescription' iconResource='WoodPoles' event='A21Remove1' isAdd='false'/></items></interaction>"
		+ "<interaction name='Candle' disabledif='A11'><consideration type='BOX'>First.</consideration><events><event id='A11' value='true'/></events></interaction>"
		+ "<interaction name='Candle' activeif='A11'><consideration type='BOX'>Second.</consideration></interaction>"
		+ "<default type='BOX'>No use.</default></item></items>";

	/// <summary>
	/// With nothing held, clicking WoodPoles runs these actions instead of picking it up.
	/// </summary>
	const string ItemClicks = "<items><item name='WoodPoles'><consideration type='BOX'>Poles.</consideration>"
		+ "<zoomimage resource='DiaryZoom'/><showinteractivebuttons/></item></items>";

	/// <summary>
	/// In examine mode, WoodPoles shows this zoom image and prefab instead of its description box.
	/// </summary>
	const string Examines = "<items><item name='WoodPoles'><zoomimage resource='PhylacteryZoom'/>"
		+ "<instantiateprefab resource='ArrowPrefab' createNew='false'/></item></items>";

	static GameHarness Start()
	{
		return new GameHarness(LevelIndex.GAME, ("Ep1Rooms", Rooms), ("Ep1ObjectInteractions", Interactions),
			("Ep1InventoryObjectClick", ItemClicks), ("Ep1ExamineItems", Examines));
	}

	/// <summary>
	/// Finds the inventory with that Index, checks that every item is parented to it, and returns
	/// the items' sprite names in order.
	/// </summary>
	static string[] Icons(int inventoryIndex)
	{
		InventoryManager inventory = InventoryManager.InventoryManagers.Find(i => i.Index == inventoryIndex);
		Assert.All(inventory.Items, item => Assert.Equal(inventory.transform, item.transform.parent));
		return inventory.Items.Select(item => item.GetComponent<Image>().sprite.name).ToArray();
	}

	/// <summary>
	/// First throws if no room button carries that objectName.
	/// </summary>
	static Image RoomButton(StringsEnum name)
	{
		return EpisodeManager.SceneBackground.GetComponentsInChildren<CommentaryBehaviour>().First(c => c.objectName == name).GetComponent<Image>();
	}

	[Fact]
	public void ItemsFromXmlJoinAndLeaveTheirInventoryOncePerEventWithIconAndCommentary()
	{
		using GameHarness game = Start();
		// The test adds an inventory with Index 1 to receive the Window's Torch, whose
		// inventoryIndex is 1.
		new GameObject("Inventory1", typeof(RectTransform)).AddComponent<InventoryManager>().Index = 1;

		// Desk is clicked twice, but its items appear once each; look lists the items of both
		// inventories on one line.
		Assert.Contains("Inventory: AncientKnife, WoodPoles, Torch\n", game.Run("click Desk", "click Desk", "click Window", "look"));
		Assert.Equal(new[] { "AncientKnife", "WoodPoles" }, Icons(0));
		Assert.Equal(new[] { "Torch" }, Icons(1));
		// Pointing at an item shows its name, then its description on the next line.
		Assert.Contains("Commentary: Ancient knife\n    A rusty knife from the desk.", game.Run("point AncientKnife"));
		Assert.Equal(2f, InventoryManager.SelectItem(StringsEnum.Torch, 1).GetComponent<CommentaryBehaviour>().waitLag);

		// Removed from their own inventories; the Desk's item nodes have fired and do not again.
		Assert.Contains("Inventory: WoodPoles\n", game.Run("click Clock", "click Desk", "look"));
		Assert.Equal(new[] { "WoodPoles" }, Icons(0));
		Assert.Empty(Icons(1));
	}

	[Fact]
	public void AHeldItemIsDroppedByClickingItAgainOrAButtonWithoutObjectInteraction()
	{
		using GameHarness game = Start();

		Assert.Contains("AncientKnife (held)", game.Run("click Desk", "click AncientKnife", "wait 0.1", "look"));
		Assert.Equal("ObjectSelectedCursor", Engine.CurrentCursor.name);

		game.Run("click AncientKnife");
		Assert.Null(InventoryManager.Selected);
		Assert.Equal("DefaultCursor", Engine.CurrentCursor.name);

		// Leaflet has objectInteraction false, so a click on it with the knife held only drops the
		// knife; the next click shows its own box.
		Assert.DoesNotContain("Read.", game.Run("click AncientKnife", "click Leaflet", "look"));
		Assert.Null(InventoryManager.Selected);
		Assert.Contains("ConsiderationsBox/Text: Read.", game.Run("click Leaflet", "look"));
	}

	[Fact]
	public void AHeldItemOnARoomButtonRunsTheInteractionOrItsDefaultAndIsReleased()
	{
		using GameHarness game = Start();

		// One use of the knife on Portrait runs the whole node: sound, zoom image with its text,
		// commentary, box, prefab, the added Torch and event A10. It then releases the knife.
		string shown = game.Run("click Desk", "click AncientKnife", "click Portrait", "look");
		Assert.Contains("* sound: DoorSound", shown);
		Assert.Contains("Text ConsiderationsText/Text: Cut.", shown);
		Assert.Contains("Image PictureImage: PortraitZoom", shown);
		Assert.Contains("Text Commentary: Hm.", shown);
		Assert.Contains("Text ConsiderationsBox/Text: I cut it.", shown);
		Assert.Contains("Image ArrowPrefab(Clone): ArrowSprite", shown);
		Assert.Contains("Inventory: AncientKnife, WoodPoles, Torch\n", shown);
		Assert.True(EventManager.EventStatusList[(int)Events.A10]);
		Assert.Null(InventoryManager.Selected);
		// The commentary goes after its waitLag.
		Assert.DoesNotContain("Hm.", game.Run("wait 1.1", "look"));

		// Bell has no AncientKnife node, so the default box shows in place of Bell's own Ding.
		shown = game.Run("click AncientKnife", "click Bell", "look");
		Assert.Contains("ConsiderationsBox/Text: No use.", shown);
		Assert.DoesNotContain("Ding.", shown);
		Assert.Null(InventoryManager.Selected);
		Assert.Equal("DefaultCursor", Engine.CurrentCursor.name);
	}

	[Fact]
	public void AHeldItemClickedOnAnotherItemRunsTheirInteraction()
	{
		using GameHarness game = Start();

		// The node removes WoodPoles and leaves the knife, which is released.
		string shown = game.Run("click Desk", "click AncientKnife", "click WoodPoles", "look");
		Assert.Contains("ConsiderationsBox/Text: Combined.", shown);
		Assert.Contains("Inventory: AncientKnife\n", shown);
		Assert.Null(InventoryManager.Selected);
	}

	[Fact]
	public void AnItemWithClickActionsRunsThemAndHighlightsTheInteractiveButtons()
	{
		using GameHarness game = Start();

		// The zoom image has no text, so the item's description shows with it. Portrait, which has
		// isArrow, gets the arrow prefab.
		string shown = game.Run("click Desk", "click WoodPoles", "look");
		Assert.Null(InventoryManager.Selected);
		Assert.Contains("ConsiderationsBox/Text: Poles.", shown);
		Assert.Contains("ConsiderationsText/Text: Dry poles from the coffin.", shown);
		Assert.Contains("Image PictureImage: DiaryZoom", shown);
		Assert.Contains("Button Portrait with ArrowPrefab(Clone)", shown);

		game.Run("wait 1.4");
		// After 1.4 s the other buttons are tinted near green, while Portrait, which shows the
		// arrow, keeps a red value of 1.
		Assert.True(RoomButton(StringsEnum.Desk).color.r < 0.2f && RoomButton(StringsEnum.Desk).color.g > 0.99f);
		Assert.Equal(1f, RoomButton(StringsEnum.Portrait).color.r);

		// Back to white after 3 s; the arrow fades and goes.
		Assert.DoesNotContain("ArrowPrefab(Clone)", game.Run("wait 2.3", "look"));
		Assert.True(RoomButton(StringsEnum.Desk).color.r > 0.9f);
	}

	[Fact]
	public void ExamineModeTogglesWithItsCursorAndExaminesTheNextItemClicked()
	{
		using GameHarness game = Start();

		game.Run("click Desk", "click Examine", "wait 0.1");
		Assert.True(InventoryManager.ExamineActive);
		Assert.Equal("ExamineCursor", Engine.CurrentCursor.name);
		// Examine is a toggle: a second click ends the mode and restores the default cursor.
		game.Run("click Examine");
		Assert.False(InventoryManager.ExamineActive);
		Assert.Equal("DefaultCursor", Engine.CurrentCursor.name);

		// Without an entry: the description in the box; the mode ends and nothing is held.
		Assert.Contains("ConsiderationsBox/Text: A rusty knife from the desk.", game.Run("click Examine", "click AncientKnife", "look"));
		Assert.False(InventoryManager.ExamineActive);
		Assert.Null(InventoryManager.Selected);
		Assert.Equal("DefaultCursor", Engine.CurrentCursor.name);

		// With an entry: its zoom image with the description and its prefab, not the item's own click.
		string shown = game.Run("click Examine", "click WoodPoles", "look");
		Assert.Contains("ConsiderationsText/Text: Dry poles from the coffin.", shown);
		Assert.Contains("Image PictureImage: PhylacteryZoom", shown);
		Assert.Contains("Image ArrowPrefab(Clone): ArrowSprite", shown);
		Assert.DoesNotContain("Text: Poles.", shown);
	}

	[Fact]
	public void AHeldItemAndExamineModeAreDroppedBeforeAnyOtherClick()
	{
		using GameHarness game = Start();
		game.Run("click Desk");

		// Each of Menu, Thinking and Examine, clicked with the knife held, only drops the knife:
		// the menu and considerations boxes stay closed and examine mode stays off.
		foreach (string button in new[] { "Menu", "Thinking", "Examine" })
		{
			game.Run("click AncientKnife", "click " + button);
			Assert.Null(InventoryManager.Selected);
		}
		Assert.False(EpisodeManager.MenuBox.activeSelf);
		Assert.False(EpisodeManager.ConsiderationsBox.activeSelf);
		Assert.False(InventoryManager.ExamineActive);

		// Like a held item, examine mode is dropped by the next click on a room button, which
		// therefore runs nothing; the following click shows Bell's box.
		Assert.DoesNotContain("Ding.", game.Run("click Examine", "click Bell", "look"));
		Assert.False(InventoryManager.ExamineActive);
		Assert.Contains("ConsiderationsBox/Text: Ding.", game.Run("click Bell", "look"));
	}

	[Fact]
	public void EveryInteractionNodeSeesTheEventsAsTheyWereBeforeTheClick()
	{
		using GameHarness game = Start();

		// The first node sets A11, which the second node needs: only the next use runs it.
		string shown = game.Run("click Desk", "click AncientKnife", "click Candle", "look");
		Assert.Contains("ConsiderationsBox/Text: First.", shown);
		Assert.True(EventManager.EventStatusList[(int)Events.A11]);
		Assert.Contains("ConsiderationsBox/Text: Second.", game.Run("click AncientKnife", "click Candle", "look"));
	}
}
