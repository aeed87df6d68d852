/*
 * Each test opens the game scene through GameHarness, sometimes with an XML resource of its own.
 * It calls the static managers directly or through click and look commands, then checks their
 * results and the scene objects they change.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The localized strings, the inventory and the thoughts, through the game scene that joins them.
/// </summary>
public class GameClassesTests
{
	[Fact]
	public void StringsAreFoundByNameAndAMissingOneIsEmpty()
	{
		using GameHarness game = new GameHarness(LevelIndex.GAME, ("en_Ep1Strings", "<strings><string name=\"Konrad\"> Konrad </string><string name=\"GameSaved\">Saved.</string></strings>"));

		// The stored value comes back trimmed, and a name with no entry gives an empty string, not
		// null.
		Assert.Equal("Konrad", StringsManager.GetStringValue(StringsEnum.Konrad));
		Assert.Equal("Saved.", StringsManager.GetStringValue("GameSaved"));
		Assert.Equal(string.Empty, StringsManager.GetStringValue("NoSuchString"));
	}

	[Fact]
	public void AnItemIsInsertedHeldDroppedAndRemoved()
	{
		using GameHarness game = new GameHarness(LevelIndex.GAME);
		Commands commands = game.Commands;
		InventoryManager.InsertItem(StringsEnum.Fist, StringsEnum.None, ResourcesEnum.Fist);
		Engine.Step();

		GameObject fist = InventoryManager.SelectItem(StringsEnum.Fist, 0);
		Assert.NotNull(fist);
		Assert.Equal("Fist", fist.GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.Contains(fist, InventoryManager.InventoryManagers[0].Items);

		commands.Execute("click Fist");
		Assert.Equal(fist, InventoryManager.Selected);
		Assert.Equal("ObjectSelectedCursor", Engine.CurrentCursor.name);

		commands.Execute("click Fist");
		Assert.Null(InventoryManager.Selected);
		Assert.False(InventoryManager.DeselectSelectedItem());

		InventoryManager.RemoveItem(StringsEnum.Fist, 0);
		Engine.Step();
		Assert.Null(InventoryManager.SelectItem(StringsEnum.Fist, 0));
		// == is used because a destroyed UnityEngine.Object equals null through its overloaded
		// operator while the C# reference stays set.
		Assert.True(fist == null);
	}

	[Fact]
	public void TheThinkingButtonShowsTheFirstActiveThought()
	{
		using GameHarness game = new GameHarness(LevelIndex.GAME, ("en_thoughts",
			"<thoughts><thought activeif=\"A1\">First.</thought><thought activeif=\"A2\" disabledif=\"A3\">Second.</thought><thought>Last.</thought></thoughts>"));

		// A1 is unset and A3 not yet set, so the second thought is the first active one. Once A3
		// disables it, the last thought, which has no conditions, is returned.
		EventManager.EventStatusList[(int)Events.A2] = true;
		Assert.Contains("Second.", game.Run("click Thinking", "look"));

		EventManager.EventStatusList[(int)Events.A3] = true;
		Assert.Equal("Last.", ToughtsManager.GetThought());
	}
}
