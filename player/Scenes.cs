using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes of LevelIndex as the engine would load them from the scene files: the objects,
/// components and inspector values that the scripts look up, and the prefabs they load.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Scene names by build index (LevelIndex).
	/// </summary>
	public static readonly string[] Names = { "SplashScreen", "MainMenu", "Game" };

	/// <summary>
	/// Registers the three scenes. Prefabs are registered by the scene that first needs them, so
	/// this may be called again after Engine.Reset.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene((int)LevelIndex.SPLASH_SCREEN, Names[0], BuildSplashScreen);
		Engine.RegisterScene((int)LevelIndex.MAIN_MENU, Names[1], BuildMainMenu);
		Engine.RegisterScene((int)LevelIndex.GAME, Names[2], BuildGame);
	}

	#region Helpers

	/// <summary>
	/// A UI object (with a RectTransform) under the given parent.
	/// </summary>
	static GameObject Create(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		return go;
	}

	static RectTransform Rect(GameObject go)
	{
		return (RectTransform)go.transform;
	}

	static Text CreateText(string name, GameObject parent, string text = null)
	{
		Text component = Create(name, parent).AddComponent<Text>();
		if (text != null)
			component.text = text;
		return component;
	}

	/// <summary>
	/// A text whose string comes from the strings file by name.
	/// </summary>
	static Text CreateLabel(string name, GameObject parent, string stringName)
	{
		Text text = CreateText(name, parent);
		text.gameObject.AddComponent<StringsBehaviour>().stringName = stringName;
		return text;
	}

	/// <summary>
	/// A button with an Image and, when a string name is given, a child "Text" label.
	/// </summary>
	static Button CreateButton(string name, GameObject parent, string stringName = null)
	{
		GameObject go = Create(name, parent);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		if (stringName != null)
			CreateLabel("Text", go, stringName);
		return button;
	}

	/// <summary>
	/// What the inspector wires to a button's On Click list.
	/// </summary>
	static void OnClick(Button button, UnityEngine.Object target, string method, params object[] args)
	{
		button.onClick.AddPersistentListener(target, method, args);
	}

	/// <summary>
	/// What the inspector wires to an EventTrigger entry.
	/// </summary>
	static void OnPointer(GameObject go, EventTriggerType type, UnityEngine.Object target, string method, params object[] args)
	{
		EventTrigger trigger = go.GetComponent<EventTrigger>();
		if (trigger == null)
			trigger = go.AddComponent<EventTrigger>();

		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback = new EventTrigger.TriggerEvent();
		entry.callback.AddPersistentListener(target, method, args);
		trigger.triggers.Add(entry);
	}

	/// <summary>
	/// Grows the button on hover as the menus do.
	/// </summary>
	static void AnimateOnHover(Button button)
	{
		ButtonAnimateBehaviour animate = button.gameObject.AddComponent<ButtonAnimateBehaviour>();
		OnPointer(button.gameObject, EventTriggerType.PointerEnter, animate, "ScaleUp");
		OnPointer(button.gameObject, EventTriggerType.PointerExit, animate, "ScaleDown");
	}

	/// <summary>
	/// The registered prefab of that name, built and registered the first time it is needed.
	/// </summary>
	static GameObject Prefab(string name, Func<GameObject> build)
	{
		GameObject prefab = Resources.Load<GameObject>(name);
		if (prefab == null)
		{
			prefab = build();
			prefab.name = name;
			Engine.RegisterPrefab(prefab);
		}
		return prefab;
	}

	static AudioClip Clip(string name)
	{
		return Resources.Load<AudioClip>(name);
	}

	#endregion
}
