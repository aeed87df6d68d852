using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// SPLASH_SCREEN: fades in and out, then loads the main menu.
	/// </summary>
	static void BuildSplashScreen()
	{
		GameObject splash = Create("SplashScreen");

		// The bar shows while the game scene streams in; its starting width is the full length.
		GameObject progressBarObject = Create("ProgressBar", splash);
		GameObject bar = Create("Bar", progressBarObject);
		bar.AddComponent<Image>();
		Rect(bar).sizeDelta = new Vector2(400f, 20f);
		Text progressText = CreateText("ProgressText", progressBarObject);

		Image fadeImage = Create("Fade", splash).AddComponent<Image>();
		fadeImage.color = Color.black;
		fadeImage.gameObject.SetActive(false);

		SplashScreenBehaviour behaviour = splash.AddComponent<SplashScreenBehaviour>();
		behaviour.progressBarObject = progressBarObject;
		behaviour.progressBar = Rect(bar);
		behaviour.progressText = progressText;
		behaviour.fadeImage = fadeImage;
	}
}
