using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	const string DefaultPortraitName = "transparentButton";
	const string SkullsMusicName = "SkullsMusic";
	const string CorrectSequenceClipName = "SkullsCorrectSound";
	const string WrongSequenceClipName = "SkullsWrongSound";
	const string EyesLightControllerName = "SkullsEyesLight";

	/// <summary>
	/// Notepad pages and other plain buttons: a label named "Text", hover commentary.
	/// </summary>
	static GameObject BuildButtonPrefab()
	{
		GameObject button = Create("Button");
		button.AddComponent<Image>();
		button.AddComponent<Button>();
		CreateText("Text", button);
		button.AddComponent<CommentaryBehaviour>();
		button.AddComponent<EventTrigger>();
		return button;
	}

	/// <summary>
	/// A room's button. Its own click (the click sound, dropping the commentary) is wired here; the
	/// room's actions are added by RoomsManager.
	/// </summary>
	static GameObject BuildBackgroundButtonPrefab()
	{
		GameObject button = Create("BackgroundButton");
		button.AddComponent<Image>();
		Button component = button.AddComponent<Button>();
		BackgroundButtonBehaviour behaviour = button.AddComponent<BackgroundButtonBehaviour>();
		button.AddComponent<CommentaryBehaviour>();
		button.AddComponent<EventTrigger>();
		OnClick(component, behaviour, "OnClick");
		return button;
	}

	/// <summary>
	/// An inventory item; InventoryManager adds its click and hover handlers.
	/// </summary>
	static GameObject BuildInventoryItemPrefab()
	{
		GameObject item = Create("InventoryItem");
		item.AddComponent<Image>();
		item.AddComponent<Button>();
		item.AddComponent<InventoryItemBehaviour>();
		item.AddComponent<CommentaryBehaviour>();
		item.AddComponent<EventTrigger>();
		return item;
	}

	/// <summary>
	/// A remark over a room button: child 0 its background, child 1 its text.
	/// </summary>
	static GameObject BuildConsiderationsTextPrefab()
	{
		GameObject consideration = Create("ConsiderationsText");
		consideration.tag = "considerationTexts";
		Create("Background", consideration).AddComponent<Image>();
		GameObject text = CreateText("Text", consideration).gameObject;
		text.AddComponent<ConsiderationsTextManager>();
		text.AddComponent<DialogueTextBehaviour>();
		return consideration;
	}

	static GameObject BuildHelpTextPrefab()
	{
		GameObject help = Create("HelpText");
		help.tag = "helpTexts";
		help.AddComponent<Text>();
		help.AddComponent<HelpTextBehaviour>();
		return help;
	}

	/// <summary>
	/// A dialogue choice; its label turns yellow on hover.
	/// </summary>
	static GameObject BuildDialogueOptionPrefab()
	{
		GameObject option = Create("DialogueOption");
		option.AddComponent<Image>();
		option.AddComponent<Button>();
		Text text = CreateText("Text", option);
		text.color = Color.white;
		DialogueButtonBehaviour behaviour = option.AddComponent<DialogueButtonBehaviour>();
		behaviour.textComponent = text;
		OnPointer(option, EventTriggerType.PointerEnter, behaviour, "OnPointerEnter");
		OnPointer(option, EventTriggerType.PointerExit, behaviour, "OnPointerExit");
		return option;
	}

	/// <summary>
	/// A line of a dialogue step: placed (RelativePositionBehaviour) or following a button
	/// (DialogueTextBehaviour); DialogueManager enables one of them.
	/// </summary>
	static GameObject BuildDialogueTextPrefab()
	{
		GameObject dialogueText = Create("DialogueText");
		CreateText("Text", dialogueText);
		dialogueText.AddComponent<RelativePositionBehaviour>().enabled = false;
		dialogueText.AddComponent<DialogueTextBehaviour>().enabled = false;
		return dialogueText;
	}

	static GameObject BuildButtonMaskPrefab()
	{
		GameObject mask = Create("ButtonMask");
		mask.AddComponent<Image>();
		mask.AddComponent<Mask>();
		return mask;
	}

	/// <summary>
	/// The arrow over a highlighted button, also placed by the data as a prefab of its own: its tag is
	/// its resource name, so placing it again shows the same one.
	/// </summary>
	static GameObject BuildArrowPrefab()
	{
		GameObject arrow = Create(ResourcesEnum.ArrowPrefab.ToString());
		arrow.tag = ResourcesEnum.ArrowPrefab.ToString();
		arrow.AddComponent<Image>().sprite = Resources.Load<Sprite>("ArrowSprite");
		return arrow;
	}

	/// <summary>
	/// The skulls puzzle: six skulls in child order, each calling ClickSkull with its index.
	/// </summary>
	static GameObject BuildSkullsMinigamePrefab()
	{
		GameObject minigame = Create(ResourcesEnum.SkullsMinigame.ToString());
		minigame.tag = "minigame";
		minigame.AddComponent<Image>();
		SkullsMinigameBehaviour behaviour = minigame.AddComponent<SkullsMinigameBehaviour>();
		behaviour.music = Clip(SkullsMusicName);
		behaviour.correctSequenceClip = Clip(CorrectSequenceClipName);
		behaviour.wrongSequenceClip = Clip(WrongSequenceClipName);
		behaviour.eyesLightPrefab = Prefab("EyesLight", BuildEyesLightPrefab);

		GameObject container = Create("SkullsContainer", minigame);
		for (int i = 0; i < 6; i++)
			OnClick(CreateButton("Skull" + i, container), behaviour, "ClickSkull", i);
		return minigame;
	}

	/// <summary>
	/// The lit eyes over a skull; the animator's state behaviour destroys them when it ends.
	/// </summary>
	static GameObject BuildEyesLightPrefab()
	{
		GameObject eyes = Create("EyesLight");
		eyes.AddComponent<Image>();
		RuntimeAnimatorController controller = Resources.Load<RuntimeAnimatorController>(EyesLightControllerName);
		if (controller != null)
			controller.behaviours.Add(ScriptableObject.CreateInstance<SkullsEyesAnimationBehaviour>());
		eyes.AddComponent<Animator>().runtimeAnimatorController = controller;
		return eyes;
	}
}
