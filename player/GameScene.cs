using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	const string MouseClickClipName = "MouseClick";

	static readonly Vector2 RoomSize = new Vector2(800f, 450f);

	/// <summary>
	/// GAME: the room canvas, the episode's managers, the boxes and panels, the inventory and the
	/// scene buttons. Objects wake in creation order, so the message box is made before the
	/// EpisodeManager: it registers itself in its Awake, which would not run once the other hides it.
	/// </summary>
	static void BuildGame()
	{
		GameObject eventSystem = Create("EventSystem");
		eventSystem.AddComponent<EventSystem>();

		GameObject audio = Create("AudioManager");
		AudioSource music = audio.AddComponent<AudioSource>();
		music.loop = true;
		music.playOnAwake = false;
		audio.AddComponent<AudioManager>();

		CreateText("Commentary", null).gameObject.AddComponent<CommentaryManager>();

		GameObject considerationsBox = CreateConsiderationsBox().gameObject;

		// The room canvas: RoomsManager builds the active room in SceneBackground.
		GameObject room = Create("Room");
		Canvas roomCanvas = room.AddComponent<Canvas>();
		room.AddComponent<CanvasScaler>().referenceResolution = RoomSize;
		Rect(room).sizeDelta = RoomSize;
		GameObject sceneBackground = Create("SceneBackground", room);
		sceneBackground.AddComponent<Image>();
		sceneBackground.AddComponent<EventTrigger>();
		Rect(sceneBackground).sizeDelta = RoomSize;
		room.AddComponent<RoomsManager>().inputRoomsMasterXml = Resources.Load<TextAsset>("Ep1RoomsMaster");
		room.SetActive(false);

		// The inventory and the scene buttons.
		GameObject hud = Create("Hud");
		Create("Inventory", hud).AddComponent<InventoryManager>().Index = 0;
		SceneButtonsBehaviour sceneButtons = hud.AddComponent<SceneButtonsBehaviour>();
		OnClick(CreateButton("Menu", hud, "Menu"), sceneButtons, "MenuButtonClick");
		OnClick(CreateButton("Thinking", hud, "Thinking"), sceneButtons, "ThinkingButtonClick");
		OnClick(CreateButton("Examine", hud, "Examine"), sceneButtons, "ExamineItemButtonClick");
		Button notepad = CreateButton("NotepadButton", hud, "Notepad");
		CreateOptionsButton("MusicOption", hud, true, "Music on or off");
		CreateOptionsButton("SoundsOption", hud, false, "Sounds on or off");

		GameObject dialogBox = CreateDialogBox();
		GameObject examinePictureBox = CreateExaminePictureBox();
		GameObject menuBox = CreateMenuBox();
		GameObject blocNotes = CreateBlocNotes();
		OnClick(notepad, notepad.gameObject.AddComponent<ButtonActionBehaviour>(), "ShowObject", blocNotes);

		GameObject videoCanvas = Create("VideoCanvas");
		GameObject videoPanel = Create("VideoPanel", videoCanvas);
		videoPanel.AddComponent<RawImage>();
		videoPanel.AddComponent<AudioSource>();
		videoCanvas.SetActive(false);

		// Made before the EpisodeManager: its Start forces LoadGame before the one that reads it.
		Create("Debug").AddComponent<DebugBehaviour>().debugMode = false;

		GameObject episode = Create("EpisodeManager");
		EpisodeManager manager = episode.AddComponent<EpisodeManager>();
		manager.startingRoom = roomCanvas;
		manager.eventSystem = eventSystem;
		manager.dialogBox = dialogBox;
		manager.considerationsBox = considerationsBox;
		manager.examinePictureBox = examinePictureBox;
		manager.menuBox = menuBox;
		manager.blocNotes = blocNotes;
		manager.videoCanvas = videoCanvas;
		manager.buttonPrefab = Prefab("Button", BuildButtonPrefab);
		manager.backgroundButtonPrefab = Prefab("BackgroundButton", BuildBackgroundButtonPrefab);
		manager.inventoryItemPrefab = Prefab("InventoryItem", BuildInventoryItemPrefab);
		manager.considerationsTextPrefab = Prefab("ConsiderationsText", BuildConsiderationsTextPrefab);
		manager.helpTextPrefab = Prefab("HelpText", BuildHelpTextPrefab);
		manager.mouseClickClip = Clip(MouseClickClipName);
		manager.language = Languages.en_;
		manager.episodePrefix = "Ep1";
		manager.roomBackgroundSize = RoomSize;
		episode.AddComponent<ExamineItemManager>().inputXmlFile = Resources.Load<TextAsset>("Ep1ExamineItems");
		episode.AddComponent<InventoryObjectClickManager>().inputXmlFile = Resources.Load<TextAsset>("Ep1InventoryObjectClick");
		episode.AddComponent<ObjectInteractionManager>().inputXmlFile = Resources.Load<TextAsset>("Ep1ObjectInteractions");

		// Loaded by name from the room data and the scripts.
		Prefab("ButtonMask", BuildButtonMaskPrefab);
		Prefab(ResourcesEnum.ArrowPrefab.ToString(), BuildArrowPrefab);
		Prefab(ResourcesEnum.SkullsMinigame.ToString(), BuildSkullsMinigamePrefab);
	}

	/// <summary>
	/// The dialogue box, with the child paths of BaseManager.GetDialogueBoxComponents. Dialogue
	/// texts are placed under the portrait, so a default portrait keeps it shown (transparent) in
	/// steps that have none.
	/// </summary>
	static GameObject CreateDialogBox()
	{
		GameObject dialogBox = Create("DialogBox");
		GameObject background = Create("Background", dialogBox);
		background.AddComponent<Image>();
		GameObject container = Create("DialogueContainer", background);
		Image portrait = Create("Image", Create("PortraitContainer", container)).AddComponent<Image>();
		Text nameText = CreateText("Text", Create("NameContainer", container));
		CreateText("Text", Create("DialogueText", container));
		GameObject optionPanel = Create("OptionPanel", Create("DialogueOptions", container));
		Button next = CreateButton("Next", container);

		DialogueManager manager = dialogBox.AddComponent<DialogueManager>();
		manager.portraitImage = portrait;
		manager.nextButton = next;
		manager.nameText = nameText;
		manager.optionPanel = optionPanel;
		manager.optionsButtonPrefab = Prefab("DialogueOption", BuildDialogueOptionPrefab);
		manager.dialogueTextPrefab = Prefab("DialogueText", BuildDialogueTextPrefab);
		manager.defaultPortrait = Resources.Load<Sprite>(DefaultPortraitName);
		manager.maxChoicesInPage = 4;

		dialogBox.SetActive(false);
		return dialogBox;
	}

	/// <summary>
	/// The zoomed picture with its description, paths from BaseManager.ShowExaminePictureBox.
	/// </summary>
	static GameObject CreateExaminePictureBox()
	{
		GameObject box = Create("ExaminePictureBox");
		GameObject background = Create("Background", box);
		background.AddComponent<Image>();
		GameObject container = Create("ConsiderationsContainer", background);
		CreateText("Text", Create("ConsiderationsText", container));
		Create("PictureImage", container).AddComponent<Image>();
		CreateCloseButton("ClosePicture", background, box);
		box.SetActive(false);
		return box;
	}

	/// <summary>
	/// The game menu: save, back to the main menu, the music and sounds options.
	/// </summary>
	static GameObject CreateMenuBox()
	{
		GameObject menuBox = Create("MenuBox");
		menuBox.AddComponent<Image>();
		GameMenuBehaviour menu = menuBox.AddComponent<GameMenuBehaviour>();
		OnClick(CreateButton("Save", menuBox, "SaveGame"), menu, "SaveGame");
		OnClick(CreateButton("ToMainMenu", menuBox, "MainMenu"), menu, "ToMainMenu");
		Button music = CreateButton("Music", menuBox);
		menu.musicOptionText = CreateText("Text", music.gameObject);
		OnClick(music, menu, "OnClickOptionsMusic");
		Button sounds = CreateButton("Sounds", menuBox);
		menu.soundsOptionText = CreateText("Text", sounds.gameObject);
		OnClick(sounds, menu, "OnClickOptionsSound");
		Button close = CreateButton("CloseMenu", menuBox, "Resume");
		OnClick(close, close.gameObject.AddComponent<ButtonActionBehaviour>(), "HideObject", menuBox);
		menuBox.SetActive(false);
		return menuBox;
	}

	/// <summary>
	/// An icon that turns the music or the sounds on and off, with its commentary on hover.
	/// </summary>
	static void CreateOptionsButton(string name, GameObject parent, bool isMusic, string commentary)
	{
		Button button = CreateButton(name, parent);
		OptionsButtonBehaviour options = button.gameObject.AddComponent<OptionsButtonBehaviour>();
		options.isMusic = isMusic;
		options.commentaryText = commentary;
		OnClick(button, options, "OnClick");
		OnPointer(button.gameObject, EventTriggerType.PointerEnter, options, "OnMouseEnter");
		OnPointer(button.gameObject, EventTriggerType.PointerExit, options, "OnMouseExit");
	}

	/// <summary>
	/// The notepad: page buttons, the page's portrait and text with its scrollbar.
	/// </summary>
	static GameObject CreateBlocNotes()
	{
		GameObject blocNotes = Create("BlocNotes");
		GameObject background = Create("Background", blocNotes);
		background.AddComponent<Image>();
		GameObject pageButtons = Create("PageButtons", background);
		GameObject pageContainer = Create("PageContainer", background);
		Image portrait = Create("Portrait", pageContainer).AddComponent<Image>();
		Text pageText = CreateText("PageText", pageContainer);
		Create("Scrollbar", pageText.gameObject).AddComponent<Scrollbar>();
		CreateCloseButton("CloseNotes", background, blocNotes);

		BlocNotesManager manager = blocNotes.AddComponent<BlocNotesManager>();
		manager.pageButtonContainer = pageButtons;
		manager.portraitImage = portrait;
		manager.pageText = pageText;
		blocNotes.SetActive(false);
		return blocNotes;
	}

	/// <summary>
	/// A button that closes its box and puts the box's scrollbars back at the top.
	/// </summary>
	static Button CreateCloseButton(string name, GameObject parent, GameObject box)
	{
		Button close = CreateButton(name, parent);
		CloseDialogBehaviour behaviour = close.gameObject.AddComponent<CloseDialogBehaviour>();
		behaviour.RootParentToClose = box;
		OnClick(close, behaviour, "CloseDialog");
		return close;
	}
}
