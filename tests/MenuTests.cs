/*
 * Drives the splash screen and main menu through typed player commands such as wait, click, point
 * and look, and checks the printed scene text together with live component state. MainMenu gets
 * the harness past the intro so that most tests start at the menu buttons. Several tests write to
 * PlayerPrefs or to EpisodeManager statics, then restart the menu so that a fresh load reads the
 * new values. The site lock is on by default, so New game and Continue only stay on the menu until
 * a test sets AntiHackActive to false.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The splash screen, the main menu and its options, credits and site lock, played through the
/// player's commands from a fresh start.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// The main menu, past the intro: the menu buttons are in.
	/// </summary>
	static GameHarness MainMenu()
	{
		GameHarness game = new GameHarness(LevelIndex.MAIN_MENU);
		// The short wait lets the intro come up before the click. The two seconds after it cover
		// the buttons coming in, which takes about 2.2 seconds in
		// ClickToContinueBringsInTheMenuButtons. The caller owns the returned harness and disposes
		// it.
		game.Run("wait 0.1", "click ClickToContinue", "wait 2");
		return game;
	}

	[Fact]
	public void SplashScreenFadesIntoTheMainMenu()
	{
		using (GameHarness game = new GameHarness(LevelIndex.SPLASH_SCREEN))
		{
			// Half a second in, the fade is checked to be partway, with alpha strictly between 0
			// and 1. A fade that had not started, or one that had already finished, would both
			// fail.
			string splash = game.Run("wait 0.5", "look");
			Image fade = GameHarness.Find("Fade").GetComponent<Image>();

			Assert.Contains("[SplashScreen]", splash);
			Assert.True(fade.color.a > 0f && fade.color.a < 1f);

			// Six more seconds are enough for the splash scene to hand over to the main menu on
			// its own, with no click.
			game.Run("wait 6");

			Assert.Equal((int)LevelIndex.MAIN_MENU, Engine.ActiveSceneIndex);
			Assert.Contains("[MainMenu]", game.Run("look"));
		}
	}

	[Fact]
	public void ClickToContinueBringsInTheMenuButtons()
	{
		using (GameHarness game = new GameHarness(LevelIndex.MAIN_MENU))
		{
			string intro = game.Run("wait 0.1", "look");
			Assert.Contains("Click to continue", intro);
			Assert.DoesNotContain("Button NewGame", intro);

			// The text blinks in its visible half now; the click hides it for good.
			Text blink = GameHarness.Find("BlinkText").GetComponent<Text>();
			// The alpha checks show that the click stops the blink for good. Alpha is 1 before the
			// click and 0 just after it, and it is still 0 a further 1.2 seconds later, when a
			// running blink would have had time to come back.
			Assert.Equal(1f, blink.color.a);
			game.Run("click Click to continue");
			Assert.Equal(0f, blink.color.a);
			game.Run("wait 1.2");
			Assert.Equal(0f, blink.color.a);

			// One more second after the 1.2 above lets the buttons finish coming in, and New game
			// ends at full alpha, checked to one decimal place.
			string menu = game.Run("wait 1", "look");
			Assert.Contains("Button NewGame \"New game\"", menu);
			Assert.Contains("Button Credits \"Credits\"", menu);
			Assert.DoesNotContain("ClickToContinue", menu);
			Assert.DoesNotContain("Text Intro", menu);
			Assert.Equal(1f, GameHarness.Find("NewGame").GetComponent<Image>().color.a, 1);
		}
	}

	[Fact]
	public void NewGameShowsTheSiteLockMessageAndStays()
	{
		using (GameHarness game = MainMenu())
		{
			// With the lock on, New game leaves the scene index unchanged and shows the message
			// box instead. IsHacked returning true is the reason.
			string output = game.Run("click NewGame", "wait 1", "look");

			Assert.Contains("This game only runs on its approved sites.", output);
			Assert.Equal((int)LevelIndex.MAIN_MENU, Engine.ActiveSceneIndex);
			Assert.True(GameHarness.Find<StartingMenuManager>().IsHacked());
		}
	}

	[Fact]
	public void ContinueNeedsASaveAndStaysBehindTheSiteLock()
	{
		using (GameHarness game = MainMenu())
		{
			// Without a save under the "Test" key, Continue is listed as not interactable and a
			// click on it is refused.
			Assert.Contains("Continue \"Continue\" (not interactable)", game.Run("look"));
			Assert.Contains("is not interactable", game.Run("click Continue"));

			// The save is written before Restart so that the freshly loaded menu sees it. The same
			// intro steps as in MainMenu are then repeated by hand.
			PlayerPrefs.SetString("Test", "saved");
			game.Restart(LevelIndex.MAIN_MENU);
			game.Run("wait 0.1", "click ClickToContinue", "wait 2");
			string output = game.Run("click Continue", "wait 1", "look");

			Assert.Contains("This game only runs on its approved sites.", output);
			// The lock stops Continue before LoadGame is set, so the game is not marked for
			// loading.
			Assert.False(EpisodeManager.LoadGame);
			Assert.Equal((int)LevelIndex.MAIN_MENU, Engine.ActiveSceneIndex);
		}
	}

	[Fact]
	public void MusicAndSoundsOptionsToggleAndOutliveARestart()
	{
		using (GameHarness game = MainMenu())
		{
			Assert.Contains("Music \"Music: on\"", game.Run("look"));

			// Both toggles flip from on to off, and OptionsManager.MusicEnabled follows the Music
			// button.
			string output = game.Run("click Music", "click Sounds", "wait 1", "look");
			Assert.Contains("Music \"Music: off\"", output);
			Assert.Contains("Sounds \"Sounds: off\"", output);
			Assert.False(OptionsManager.MusicEnabled);

			// After the restart both labels still read off, so the choices were stored and not
			// kept in the scene. Clicking Music again turns it back on.
			game.Restart(LevelIndex.MAIN_MENU);
			output = game.Run("wait 0.1", "click ClickToContinue", "wait 2", "look");
			Assert.Contains("Music \"Music: off\"", output);
			Assert.Contains("Sounds \"Sounds: off\"", output);

			Assert.Contains("Music \"Music: on\"", game.Run("click Music", "look"));
		}
	}

	[Fact]
	public void CreditsRollWithTheVersionAndTheMenuComesBack()
	{
		using (GameHarness game = MainMenu())
		{
			// The credits text has its "@version" marker replaced by the version string before it
			// is shown, and the menu buttons are hidden while the credits roll.
			string rolling = game.Run("click Credits", "wait 1", "look");
			Assert.Contains("Version 1.0.0", rolling);
			Assert.DoesNotContain("@version", rolling);
			Assert.DoesNotContain("Button NewGame", rolling);

			// By 40 seconds the roll has ended, the credits are gone and the menu buttons are
			// back.
			string after = game.Run("wait 40", "look");
			Assert.DoesNotContain("Version 1.0.0", after);
			Assert.Contains("Button NewGame", after);
		}
	}

	[Fact]
	public void CreditsPanelOpensWithTheVersionAndCloses()
	{
		using (GameHarness game = MainMenu())
		{
			// The About panel opens at once, with no wait. Its scrollbar starts at value 1, and
			// the close button is the only way back that this test uses.
			string panel = game.Run("click About", "look");
			Assert.Contains("Version 1.0.0", panel);
			Assert.Contains("Button CloseCredits", panel);
			Assert.DoesNotContain("Button NewGame", panel);
			Assert.Equal(1f, GameHarness.Find("Scrollbar").GetComponent<Scrollbar>().value);

			string menu = game.Run("click CloseCredits", "look");
			Assert.Contains("Button NewGame", menu);
			Assert.DoesNotContain("Version 1.0.0", menu);
		}
	}

	[Fact]
	public void MessageBoxClosesAndTheLinkReportsItsUrl()
	{
		using (GameHarness game = MainMenu())
		{
			game.Run("click NewGame");
			// CloseConsiderations dismisses the site-lock message box that New game opened.
			Assert.DoesNotContain("approved sites", game.Run("click CloseConsiderations", "look"));

			// The Website button only reports the address it would open in the command output. The
			// assertion checks that address.
			Assert.Contains("https://www.example-studio.com", game.Run("click Website"));
		}
	}

	[Fact]
	public void MenuButtonsGrowOnHover()
	{
		using (GameHarness game = MainMenu())
		{
			// Pointing grows an interactable button to scale 1.10. Moving the pointer to another
			// button returns the first one to normal size, so its scale no longer appears in the
			// look output.
			Assert.Contains("NewGame \"New game\" (scale 1.10)", game.Run("point NewGame", "wait 1", "look"));

			string output = game.Run("point Credits", "wait 1", "look");
			Assert.Contains("Credits \"Credits\" (scale 1.10)", output);
			Assert.DoesNotContain("NewGame \"New game\" (scale", output);

			// A button that cannot be clicked does not grow.
			Assert.DoesNotContain("Continue \"Continue\" (not interactable) (scale", game.Run("point Continue", "wait 1", "look"));
		}
	}

	[Fact]
	public void SiteLockWithAnEmptyListPassesEverything()
	{
		using (GameHarness game = new GameHarness(LevelIndex.MAIN_MENU))
		{
			// Only a tenth of a second passes, so the lock is checked while the intro is still up
			// and before any click. The menu manager is already in place by then.
			game.Run("wait 0.1");
			StartingMenuManager menu = GameHarness.Find<StartingMenuManager>();
			Assert.True(EpisodeManager.AntiHackActive);
			Assert.True(menu.IsHacked());

			// An empty list of approved sites makes IsHacked return false whatever the site is.
			EpisodeManager.AntiHackUrls = new string[0];
			Assert.False(menu.IsHacked());
		}
	}

	[Fact]
	public void BehindTheLockNewGameResetsTheMinigameStopsTheMusicAndLoadsTheGame()
	{
		using (GameHarness game = MainMenu())
		{
			// The flag is given a value first so the test can see New game clear it back to empty.
			// AntiHackActive is switched off so that New game is not stopped by the lock.
			PlayerPrefs.SetString(ResourcesEnum.SkullsMinigameFirstRun.ToString(), "False");
			EpisodeManager.AntiHackActive = false;
			AudioSource menuMusic = GameHarness.Find("AudioManager").GetComponent<AudioSource>();

			string output = game.Run("click NewGame");

			Assert.Equal(string.Empty, PlayerPrefs.GetString(ResourcesEnum.SkullsMinigameFirstRun.ToString()));
			Assert.Equal((int)LevelIndex.GAME, Engine.ActiveSceneIndex);
			Assert.Contains("* scene: Game", output);
			// The music had begun to fade out when the menu went.
			Assert.True(menuMusic.volume < 1f);
			Assert.DoesNotContain("MusicMenu", output + game.Run("wait 1"));
			Assert.False(EpisodeManager.LoadGame);
			Assert.DoesNotContain("approved sites", output);
		}
	}

	[Fact]
	public void BehindTheLockContinueLoadsTheSavedGame()
	{
		using (GameHarness game = new GameHarness(LevelIndex.MAIN_MENU))
		{
			// The save exists before the restart, as in
			// ContinueNeedsASaveAndStaysBehindTheSiteLock. The lock is switched off only after the
			// menu is up, so the click both sets LoadGame and moves to the game scene.
			PlayerPrefs.SetString("Test", "saved");
			game.Restart(LevelIndex.MAIN_MENU);
			game.Run("wait 0.1", "click ClickToContinue", "wait 2");
			EpisodeManager.AntiHackActive = false;

			game.Run("click Continue");

			Assert.True(EpisodeManager.LoadGame);
			Assert.Equal((int)LevelIndex.GAME, Engine.ActiveSceneIndex);
		}
	}
}
