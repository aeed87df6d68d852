using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as the engine would: the splash screen first, then the user's commands from
/// standard input. Nothing here touches the site lock: the game runs outside any web page.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		SceneManager.LoadScene((int)LevelIndex.SPLASH_SCREEN);
		Engine.Step();
		Console.Write(Commands.TakeReports());

		// Piped input is echoed, so the transcript shows each command before its output.
		new Commands().Run(Console.In, Console.Out, Console.IsInputRedirected);
	}
}
