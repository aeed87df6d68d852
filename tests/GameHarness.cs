using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One test's run of the game: a fresh engine, a copy of the shipped resources where the test's own
/// XML files replace or join the shipped ones, its own PlayerPrefs folder, the player's scenes, the
/// scene it asks for, and the player's commands to drive it.
/// </summary>
public class GameHarness : IDisposable
{
	readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	public Commands Commands { get; private set; }

	public GameHarness(LevelIndex scene, params (string name, string xml)[] assets)
	{
		string resources = Path.Combine(folder, "Resources");
		Directory.CreateDirectory(resources);
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources")))
			File.Copy(file, Path.Combine(resources, Path.GetFileName(file)));
		foreach ((string name, string xml) in assets)
			File.WriteAllText(Path.Combine(resources, name + ".xml"), xml);
		Restart(scene);
	}

	/// <summary>
	/// Starts the program again at that scene: the engine and the game's static state afresh, the
	/// same resources and PlayerPrefs.
	/// </summary>
	public void Restart(LevelIndex scene)
	{
		Engine.Reset();
		Engine.ResourcesFolder = Path.Combine(folder, "Resources");
		Engine.PersistentDataPath = Path.Combine(folder, "SaveData");
		EpisodeManager.LoadGame = false;
		EpisodeManager.LoadGameError = false;
		EpisodeManager.LoadGameErrorMessage = string.Empty;
		EpisodeManager.SetupReady = false;
		EpisodeManager.SaveGameName = null;
		EpisodeManager.KongregateWrapperObject = null;
		RoomsManager.BlockEnvironmentalText = false;

		Scenes.Register();
		SceneManager.LoadScene((int)scene);
		Engine.Step();
		Engine.Step();
		Engine.TakeReports();
		Commands = new Commands();
	}

	/// <summary>
	/// Runs the commands in order and returns all they printed.
	/// </summary>
	public string Run(params string[] commands)
	{
		StringBuilder sb = new StringBuilder();
		foreach (string command in commands)
			sb.Append(Commands.Execute(command));
		return sb.ToString();
	}

	/// <summary>
	/// Runs that part of a test under that culture, as on a system set to it.
	/// </summary>
	public static void InCulture(string name, Action run)
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo(name);
		try
		{
			run();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	/// <summary>
	/// The first live object of that name, searched depth first from the scene roots.
	/// </summary>
	public static GameObject Find(string name)
	{
		foreach (GameObject root in Engine.RootObjects)
		{
			GameObject found = Find(root.transform, name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// The first live component of that type, searched the same way.
	/// </summary>
	public static T Find<T>() where T : Component
	{
		foreach (GameObject root in Engine.RootObjects)
		{
			T found = root.GetComponentInChildren<T>(true);
			if (found != null)
				return found;
		}
		return null;
	}

	static GameObject Find(Transform transform, string name)
	{
		if (transform.gameObject.name == name)
			return transform.gameObject;
		foreach (Transform child in transform)
		{
			GameObject found = Find(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	public void Dispose()
	{
		Engine.Reset();
		try
		{
			Directory.Delete(folder, true);
		}
		catch (IOException)
		{
		}
	}
}
