using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Approved portal addresses of the site lock (made-up hosts). The game never runs on one here:
	/// absoluteURL stays empty.
	/// </summary>
	static readonly string[] ApprovedUrls = { "games.example-portal.com", "play.example-arcade.net" };

	const string MenuMusicName = "MusicMenu";
	const string DeveloperUrl = "https://www.example-studio.com";

	/// <summary>
	/// MAIN_MENU: click to continue, then New game, Continue, the music and sounds options, the
	/// credits roll and the credits panel, behind the site lock.
	/// </summary>
	static void BuildMainMenu()
	{
		// Objects wake in creation order: the box registers itself before the menu shows a message.
		GameObject audio = Create("AudioManager");
		AudioSource menuMusic = audio.AddComponent<AudioSource>();
		menuMusic.clip = Clip(MenuMusicName);
		menuMusic.loop = true;
		// The menu manager starts the music, and only when the options let it.
		menuMusic.playOnAwake = false;
		audio.AddComponent<AudioManager>();

		Text commentary = CreateText("Commentary", null);
		commentary.gameObject.AddComponent<CommentaryManager>();

		ConsiderationsBoxManager considerationsBox = CreateConsiderationsBox();

		// The background slides between two images.
		GameObject background = Create("Background");
		BackgroundImageSliding sliding = background.AddComponent<BackgroundImageSliding>();
		sliding.backgroundList = new Image[]
		{
			Create("Background1", background).AddComponent<Image>(),
			Create("Background2", background).AddComponent<Image>()
		};

		Text intro = CreateLabel("Intro", null, "Intro");

		// Logos and the link to the developer's site.
		GameObject logos = Create("Logos");
		Button logoButton = CreateButton("LogoButton", logos, "Website");
		OnClick(logoButton, logoButton.gameObject.AddComponent<ButtonActionBehaviour>(), "OpenUrl", DeveloperUrl);
		AnimateOnHover(logoButton);

		GameObject mainMenu = Create("MainMenu");
		Button newGame = CreateMenuButton("NewGame", mainMenu, "NewGame");
		Button continueButton = CreateMenuButton("Continue", mainMenu, "Continue");
		// The option labels show the option's state, written by the menu manager.
		Button music = CreateMenuButton("Music", mainMenu, null);
		Text musicText = CreateText("Text", music.gameObject);
		Button sounds = CreateMenuButton("Sounds", mainMenu, null);
		Text soundsText = CreateText("Text", sounds.gameObject);
		Button credits = CreateMenuButton("Credits", mainMenu, "Credits");
		Button about = CreateMenuButton("About", mainMenu, "About");

		// The credits panel, opened from the menu in place of it.
		GameObject creditsPanel = Create("CreditsPanel");
		CreditsMenuBehaviour creditsMenu = creditsPanel.AddComponent<CreditsMenuBehaviour>();
		creditsMenu.textContainer = CreateText("CreditsText", creditsPanel);
		creditsMenu.scrollbar = Create("Scrollbar", creditsPanel).AddComponent<Scrollbar>();
		Button closeCredits = CreateMenuButton("CloseCredits", creditsPanel, "Back");
		ButtonActionBehaviour closeAction = closeCredits.gameObject.AddComponent<ButtonActionBehaviour>();
		closeAction.rootParent = creditsPanel;
		OnClick(closeCredits, closeAction, "ShowObjectAndHideRoot", mainMenu);
		creditsPanel.SetActive(false);

		ButtonActionBehaviour aboutAction = about.gameObject.AddComponent<ButtonActionBehaviour>();
		aboutAction.rootParent = mainMenu;
		OnClick(about, aboutAction, "ShowObjectAndHideRoot", creditsPanel);

		// The credits roll over the menu; a click on it cuts it short.
		GameObject creditsRoll = Create("CreditsRoll");
		creditsRoll.AddComponent<Image>();
		Text creditsText = CreateText("CreditsText", creditsRoll);
		Rect(creditsText.gameObject).sizeDelta = new Vector2(800f, 300f);
		CreditsBehaviour creditsBehaviour = creditsRoll.AddComponent<CreditsBehaviour>();
		creditsBehaviour.creditsText = creditsText;
		creditsBehaviour.objectsToHideInCredits = new GameObject[] { mainMenu, logos };
		OnClick(creditsRoll.AddComponent<Button>(), creditsBehaviour, "Abort");
		creditsRoll.SetActive(false);
		OnClick(credits, creditsBehaviour, "Roll");

		// The intro: a click anywhere brings in the menu buttons.
		GameObject clickToContinue = Create("ClickToContinue");
		clickToContinue.AddComponent<Image>();
		Button clickButton = clickToContinue.AddComponent<Button>();
		CreateLabel("BlinkText", clickToContinue, "ClickToContinue").gameObject.AddComponent<TextBlink>();
		ClickToContinueBehaviour clickBehaviour = clickToContinue.AddComponent<ClickToContinueBehaviour>();
		clickBehaviour.menuButtons = new GameObject[] { newGame.gameObject, continueButton.gameObject, music.gameObject, sounds.gameObject, credits.gameObject, about.gameObject };
		clickBehaviour.objectsToHide = new GameObject[] { intro.gameObject };
		OnClick(clickButton, clickBehaviour, "MouseClick");

		Text versionText = CreateText("Version", null);

		GameObject manager = Create("MenuManager");
		StartingMenuManager menu = manager.AddComponent<StartingMenuManager>();
		menu.mainMenuObject = mainMenu;
		menu.logosObject = logos;
		menu.fadePrefab = Prefab("FadePrefab", BuildFadePrefab);
		menu.continueButton = continueButton;
		menu.musicOptionText = musicText;
		menu.soundsOptionText = soundsText;
		menu.mouseClickClip = Clip(MouseClickClipName);
		menu.versionText = versionText;
		menu.kongregateWrapperPrefab = Prefab("KongregateWrapper", BuildKongregateWrapperPrefab);
		menu.considerationsBox = considerationsBox;
		menu.antiHackUrls = ApprovedUrls;
		menu.saveGameName = "Test";
		menu.gameVersion = "1.0.0";
		menu.antiHackActive = true;
		menu.isKongregate = true;

		OnClick(newGame, menu, "OnClickNewGame");
		OnClick(continueButton, menu, "OnClickContinue");
		OnClick(music, menu, "OnClickOptionsMusic");
		OnClick(sounds, menu, "OnClickOptionsSound");
	}

	static Button CreateMenuButton(string name, GameObject parent, string stringName)
	{
		Button button = CreateButton(name, parent, stringName);
		AnimateOnHover(button);
		return button;
	}

	/// <summary>
	/// The message box with its text and a button that closes it.
	/// </summary>
	static ConsiderationsBoxManager CreateConsiderationsBox()
	{
		GameObject box = Create("ConsiderationsBox");
		box.AddComponent<Image>();
		ConsiderationsBoxManager manager = box.AddComponent<ConsiderationsBoxManager>();
		manager.text = CreateText("Text", box);
		Button close = CreateButton("CloseConsiderations", box);
		OnClick(close, close.gameObject.AddComponent<ButtonActionBehaviour>(), "HideObject", box);
		return manager;
	}

	/// <summary>
	/// The screen overlay that the game scene sizes (child 0) and shows when it starts.
	/// </summary>
	static GameObject BuildFadePrefab()
	{
		GameObject fade = Create("FadePrefab");
		Create("Image", fade).AddComponent<Image>().color = Color.clear;
		return fade;
	}

	static GameObject BuildKongregateWrapperPrefab()
	{
		GameObject wrapper = new GameObject("KongregateWrapper");
		wrapper.AddComponent<KongregateWrapper>();
		return wrapper;
	}
}
