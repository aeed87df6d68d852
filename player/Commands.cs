using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The user's side of the engine: reads commands, delivers the pointer input and prints what the
/// screen shows and what the engine reported.
/// </summary>
public class Commands
{
	#region Members

	public const string Usage = "Commands: look, click NAME, point NAME, wait SECONDS, quit";

	GameObject pointed;

	/// <summary>
	/// Set by the quit command.
	/// </summary>
	public bool Quit { get; private set; }

	#endregion

	#region Loop

	/// <summary>
	/// Runs commands until quit or the end of the input. With echo, each command is written before
	/// its output, so a transcript made from piped input reads in order.
	/// </summary>
	public void Run(TextReader input, TextWriter output, bool echo = false)
	{
		string line;
		while (!Quit && (line = input.ReadLine()) != null)
		{
			if (string.IsNullOrWhiteSpace(line))
				continue;
			if (echo)
				output.WriteLine("> " + line.Trim());
			output.Write(Execute(line));
			output.Flush();
		}
	}

	/// <summary>
	/// Runs one command and returns what it prints, followed by the engine's reports.
	/// </summary>
	public string Execute(string line)
	{
		StringBuilder sb = new StringBuilder();
		line = line.Trim();
		int space = line.IndexOf(' ');
		string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
		string argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();

		try
		{
			switch (verb)
			{
				case "look":
					Look(sb);
					break;
				case "click":
					Click(argument, sb);
					break;
				case "point":
					Point(argument, sb);
					break;
				case "wait":
					Wait(argument, sb);
					break;
				case "quit":
					Quit = true;
					break;
				default:
					sb.AppendLine(string.Format("Unknown command \"{0}\". {1}", line, Usage));
					break;
			}
		}
		catch (Exception e)
		{
			// The engine goes on whatever a command meets, as it does for script exceptions.
			sb.AppendLine(string.Format("Error: {0}", e.Message));
		}

		AppendReports(sb);
		return sb.ToString();
	}

	/// <summary>
	/// Prints what the engine has reported since the last call.
	/// </summary>
	public static string TakeReports()
	{
		StringBuilder sb = new StringBuilder();
		AppendReports(sb);
		return sb.ToString();
	}

	static void AppendReports(StringBuilder sb)
	{
		foreach (string report in Engine.TakeReports())
			sb.AppendLine("* " + report);
	}

	#endregion

	#region Commands

	void Click(string name, StringBuilder sb)
	{
		if (name.Length == 0)
		{
			sb.AppendLine("Click what? Usage: click NAME");
			return;
		}

		GameObject target = Find(name, true);
		if (target == null)
		{
			sb.AppendLine(string.Format("There is no button \"{0}\" on the screen.", name));
			return;
		}

		if (!IsInteractable(target))
		{
			sb.AppendLine(string.Format("{0} is not interactable.", Describe(target)));
			return;
		}

		sb.AppendLine(string.Format("You click {0}.", Describe(target)));
		Engine.Click(target);
	}

	void Point(string name, StringBuilder sb)
	{
		if (name.Length == 0)
		{
			sb.AppendLine("Point at what? Usage: point NAME");
			return;
		}

		GameObject target = Find(name, false);
		if (target == null)
		{
			sb.AppendLine(string.Format("There is nothing \"{0}\" on the screen to point at.", name));
			return;
		}

		// A destroyed object equals null, and a pointer never leaves it.
		if (pointed != null && pointed != target)
			Engine.PointerExit(pointed);
		pointed = target;

		sb.AppendLine(string.Format("You point at {0}.", Describe(target)));
		Engine.PointerEnter(target);
		Engine.Step();

		foreach (string text in HoverTexts())
			sb.AppendLine("  " + text);
	}

	static void Wait(string argument, StringBuilder sb)
	{
		float seconds;
		if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0 || float.IsInfinity(seconds))
		{
			sb.AppendLine("Wait how long? Usage: wait SECONDS");
			return;
		}

		Engine.Run(seconds);
		sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} s pass.", seconds));
	}

	#endregion

	#region Look

	void Look(StringBuilder sb)
	{
		int sceneIndex = Engine.ActiveSceneIndex;
		string sceneName = sceneIndex >= 0 && sceneIndex < Scenes.Names.Length ? Scenes.Names[sceneIndex] : sceneIndex.ToString();
		sb.AppendLine(string.Format("[{0}]", sceneName));

		List<GameObject> shown = ActiveObjects();
		HashSet<GameObject> buttons = new HashSet<GameObject>(shown.Where(IsButton));

		// The room background and its sprite.
		GameObject background = EpisodeManager.SceneBackground;
		if (background != null && background.activeInHierarchy)
		{
			Image image = background.GetComponent<Image>();
			sb.AppendLine(string.Format("Room {0}, background {1}", EpisodeManager.ActiveRoomName, SpriteName(image)));
		}

		foreach (GameObject go in shown)
		{
			if (go == background)
				continue;

			Text text = go.GetComponent<Text>();
			if (text != null && !string.IsNullOrEmpty(text.text) && !InsideAny(go, buttons))
				sb.AppendLine(string.Format("Text {0}: {1}{2}", TextName(go), Indent(text.text), Alpha(text.color)));

			Image image = go.GetComponent<Image>();
			// An image faded out is not on the screen, nor is a mask's.
			if (image != null && image.sprite != null && image.color.a > 0.005f && text == null && go.GetComponent<Mask>() == null && !InsideAny(go, buttons))
				sb.AppendLine(string.Format("Image {0}: {1}{2}", TextName(go), image.sprite.name, Alpha(image.color)));

			// A texture shown on its own, such as a movie on the video canvas.
			RawImage rawImage = go.GetComponent<RawImage>();
			if (rawImage != null && rawImage.texture != null)
				sb.AppendLine(string.Format("Image {0}: {1}", TextName(go), rawImage.texture.name));

			if (buttons.Contains(go) && go.GetComponent<InventoryItemBehaviour>() == null)
				sb.AppendLine("Button " + DescribeButton(go));
		}

		List<GameObject> items = shown.Where(go => go.GetComponent<InventoryItemBehaviour>() != null).ToList();
		if (items.Count > 0)
			sb.AppendLine("Inventory: " + string.Join(", ", items.Select(DescribeButton)));
		if (InventoryManager.ExamineActive)
			sb.AppendLine("Examine mode is on.");

		Texture2D cursor = Engine.CurrentCursor;
		sb.AppendLine("Cursor: " + (cursor != null ? cursor.name : "default"));
	}

	/// <summary>
	/// What hovering shows at once: the commentary line and the cursor.
	/// </summary>
	static IEnumerable<string> HoverTexts()
	{
		foreach (GameObject go in ActiveObjects())
		{
			if (go.GetComponent<CommentaryManager>() == null)
				continue;
			Text text = go.GetComponent<Text>();
			if (text != null && !string.IsNullOrEmpty(text.text))
				yield return string.Format("Commentary: {0}", Indent(text.text));
		}
		Texture2D cursor = Engine.CurrentCursor;
		yield return "Cursor: " + (cursor != null ? cursor.name : "default");
	}

	static string DescribeButton(GameObject go)
	{
		StringBuilder sb = new StringBuilder(Describe(go));

		if (go == InventoryManager.Selected)
			sb.Append(" (held)");
		if (!IsInteractable(go))
			sb.Append(" (not interactable)");

		Vector3 scale = go.transform.localScale;
		if (Math.Abs(scale.x - 1f) > 0.005f || Math.Abs(scale.y - 1f) > 0.005f)
			sb.Append(string.Format(CultureInfo.InvariantCulture, " (scale {0:0.00})", scale.x));

		Image image = go.GetComponent<Image>();
		if (image != null)
			sb.Append(Alpha(image.color));

		// Things instantiated on a button, such as the skulls' eyes light or a highlight arrow.
		List<string> marks = new List<string>();
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			if (child.activeSelf && child.name.EndsWith("(Clone)", StringComparison.Ordinal) && !IsButton(child))
				marks.Add(child.name);
		}
		if (marks.Count > 0)
			sb.Append(" with " + string.Join(", ", marks));

		return sb.ToString();
	}

	/// <summary>
	/// The name a user types, then the label and the commentary's object name when they differ.
	/// A copy made by Instantiate goes by its label or object name rather than "X(Clone)".
	/// </summary>
	static string Describe(GameObject go)
	{
		string label = Label(go);
		string objectName = ObjectName(go);
		string key = go.name;
		bool keyIsLabel = false;
		if (key.EndsWith("(Clone)", StringComparison.Ordinal))
		{
			if (objectName != null)
				key = objectName;
			else if (!string.IsNullOrEmpty(label))
			{
				key = label.Split('\n')[0].Trim();
				keyIsLabel = true;
			}
		}

		StringBuilder sb = new StringBuilder(key);
		if (!string.IsNullOrEmpty(label) && !keyIsLabel)
			sb.Append(string.Format(" \"{0}\"", label.Replace("\n", " / ")));
		if (objectName != null && objectName != key)
			sb.Append(string.Format(" [{0}]", objectName));
		return sb.ToString();
	}

	static string TextName(GameObject go)
	{
		Transform parent = go.transform.parent;
		return parent != null && (go.name == "Text" || go.name == "Image") ? parent.name + "/" + go.name : go.name;
	}

	static string SpriteName(Image image)
	{
		return image != null && image.sprite != null ? image.sprite.name : "none";
	}

	static string Alpha(Color color)
	{
		if (color.a >= 0.995f)
			return string.Empty;
		return color.a <= 0.005f ? " (invisible)" : string.Format(CultureInfo.InvariantCulture, " (alpha {0:0.00})", color.a);
	}

	static string Indent(string text)
	{
		return text.Trim('\n', '\r').Replace("\r", string.Empty).Replace("\n", "\n    ");
	}

	#endregion

	#region Objects

	/// <summary>
	/// Live objects that are active in the hierarchy, in creation order, parents before children.
	/// </summary>
	static List<GameObject> ActiveObjects()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (GameObject root in Engine.RootObjects.ToList())
			Collect(root.transform, list);
		return list;
	}

	static void Collect(Transform transform, List<GameObject> list)
	{
		if (!transform.gameObject.activeSelf)
			return;
		list.Add(transform.gameObject);
		for (int i = 0; i < transform.childCount; i++)
			Collect(transform.GetChild(i), list);
	}

	/// <summary>
	/// Buttons, and the room's elements: background buttons whose Button was taken away.
	/// </summary>
	static bool IsButton(GameObject go)
	{
		return go.GetComponent<Button>() != null || go.GetComponent<BackgroundButtonBehaviour>() != null;
	}

	static bool IsPointable(GameObject go)
	{
		return IsButton(go) || go.GetComponent<EventTrigger>() != null || go.GetComponent<IPointerEnterHandler>() != null;
	}

	static bool IsInteractable(GameObject go)
	{
		Button button = go.GetComponent<Button>();
		if (button == null || !button.enabled || !button.interactable)
			return false;

		for (Transform t = go.transform; t != null; t = t.parent)
		{
			CanvasGroup group = t.GetComponent<CanvasGroup>();
			if (group != null && group.enabled && (!group.interactable || !group.blocksRaycasts))
				return false;
		}
		return true;
	}

	static bool InsideAny(GameObject go, HashSet<GameObject> set)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (set.Contains(t.gameObject))
				return true;
		}
		return false;
	}

	static string Label(GameObject go)
	{
		Text text = go.GetComponentInChildren<Text>();
		return text != null ? text.text.Trim() : null;
	}

	static string ObjectName(GameObject go)
	{
		CommentaryBehaviour commentary = go.GetComponent<CommentaryBehaviour>();
		return commentary != null && commentary.objectName != StringsEnum.None ? commentary.objectName.ToString() : null;
	}

	/// <summary>
	/// The object of that name: its object name first, then its label, then its commentary's object
	/// name, case-insensitive. Among equals the last one wins, since later objects lie on top.
	/// </summary>
	static GameObject Find(string name, bool buttonsOnly)
	{
		List<GameObject> candidates = ActiveObjects().Where(go => buttonsOnly ? IsButton(go) : IsPointable(go)).ToList();
		Func<GameObject, string>[] keys =
		{
			go => go.name,
			go => Describe(go).Split(' ')[0],
			go => Label(go),
			go => ObjectName(go)
		};

		foreach (Func<GameObject, string> key in keys)
		{
			GameObject match = candidates.LastOrDefault(go =>
			{
				string value = key(go);
				return value != null && string.Equals(value.Trim(), name, StringComparison.OrdinalIgnoreCase);
			});
			if (match != null)
				return match;
		}
		return null;
	}

	#endregion
}
