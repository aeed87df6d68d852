/*
 * Runs the starting menu scene. OnEnable copies inspector settings into EpisodeManager,
 * AudioManager and StringsManager statics, loads saved options unless setup is ready, and parses
 * the strings XML. It also enables the continue button only when a save exists and shows any load
 * error. Start then sets the cursor and version label and restarts the music. The continue and new
 * game buttons load scene 2 only when IsHacked returns false, and otherwise show a message.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Clase principal del manager del juego
/// </summary>
public class StartingMenuManager : BaseManager, IAntyHack
{
	#region Members

	[Header("Pointers")]
	public GameObject mainMenuObject;
	public GameObject logosObject;

	public GameObject fadePrefab;
	public Button continueButton;

	public Text musicOptionText;
	public Image musicOptionImage;
	public Sprite musicOnOptionSprite;
	public Sprite musicOffOptionSprite;

	public Text soundsOptionText;
	public Image soundsOptionImage;
	public Sprite soundsOnOptionSprite;
	public Sprite soundsOffOptionSprite;

	public AudioClip mouseClickClip;

	public Text versionText;

	public GameObject kongregateWrapperPrefab;

	public ConsiderationsBoxManager considerationsBox;

	public string[] antiHackUrls;

	public string saveGameName = "Test";
	public string gameVersion = "1.0.0";

	public bool antiHackActive = true;
	public bool fglAntiHackMessage;

	public bool isKongregate = true;
	public bool isFacebook;

	#endregion

	#region Unity Methods

	void OnEnable()
	{
		// Activating and then deactivating the box runs its Awake and OnEnable once while leaving
		// it hidden.
		considerationsBox.gameObject.SetActive(true);
		considerationsBox.gameObject.SetActive(false);

		EpisodeManager.AntiHackActive = antiHackActive;
		EpisodeManager.AntiHackUrls = antiHackUrls;
		EpisodeManager.FglAntiHackMessage = fglAntiHackMessage;

		EpisodeManager.GameVersion = gameVersion;

		EpisodeManager.IsFacebook = isFacebook;

		// Skips creation while the static still holds a live wrapper, so re-entering the menu does
		// not duplicate it.
		if (EpisodeManager.KongregateWrapperObject == null && isKongregate)
		{
			EpisodeManager.KongregateWrapperObject = Instantiate(kongregateWrapperPrefab);
			EpisodeManager.KongregateWrapperObject.name = "KongregateWrapper";
		}

		AudioManager.MouseClickClip = mouseClickClip;
		EpisodeManager.FadePrefab = fadePrefab;
		EpisodeManager.SaveGameName = saveGameName;

		if (!EpisodeManager.SetupReady)
		{
			OptionsManager.LoadOptions();
		}

		TextAsset xmlStrings = Resources.Load<TextAsset>("en_Ep1Strings");

		StringsManager.XmlStrings = new XmlDocument();
		StringsManager.XmlStrings.LoadXml(xmlStrings.text);

		if (continueButton != null)
		{
			string saveGameData = string.Empty;

			try
			{
				saveGameData = PlayerPrefs.GetString(EpisodeManager.SaveGameName);

				// An empty or missing save string disables Continue; PlayerPrefs returns an empty
				// string for an absent key.
				if (string.IsNullOrEmpty(saveGameData))
				{
					continueButton.interactable = false;
				}
				else
				{
					continueButton.interactable = true;
				}
			}
			catch (System.Exception e)
			{
				// Read failures are recorded on EpisodeManager rather than thrown, and the check
				// below shows the message.
				EpisodeManager.LoadGameError = true;
				EpisodeManager.LoadGameErrorMessage = e.Message;
			}
		}

		if (EpisodeManager.LoadGameError)
		{
			ConsiderationsBoxManager.ShowText(EpisodeManager.LoadGameErrorMessage);
		}

		InitOptions();
	}

	void Awake()
	{
		mainMenuObject.SetActive(true);
		logosObject.SetActive(true);
	}

	void Start()
	{
		Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), new Vector2(0, 0), CursorMode.Auto);

		if (versionText != null)
		{
			versionText.text = string.Format("v{0}", gameVersion);
		}

		// Restarts the clip already assigned to the music source, fading through AudioManager.
		AudioManager.StartMusic();
	}

	#endregion

	#region Methods

	public void PlayMouseClick()
	{
		// Goes through PlayOneShot, so it is silent when sounds are disabled or the clip is
		// unassigned.
		AudioManager.PlayOneShot(mouseClickClip, 1f);			
	}

	public void OnClickContinue()
	{
		PlayMouseClick();

		if (!IsHacked())
		{
			AudioManager.StopMusic();

			EpisodeManager.LoadGame = true;

			SceneManager.LoadScene(2);
		}
		else
		{
			if (EpisodeManager.FglAntiHackMessage)
				ConsiderationsBoxManager.ShowText(StringsEnum.AntiHackMessageFgl);
			else
				ConsiderationsBoxManager.ShowText(StringsEnum.AntiHackMessage);
		}
	}

	public void OnClickNewGame()
	{
		PlayMouseClick();

		if (!IsHacked())
		{
			// Clears the load flags and any earlier load error before starting fresh, so they do
			// not carry into the new game.
			EpisodeManager.LoadGame = false;
			EpisodeManager.LoadGameError = false;
			EpisodeManager.LoadGameErrorMessage = string.Empty;

			OptionsManager.ResetMinigamesOptions();

			AudioManager.StopMusic();

			SceneManager.LoadScene(2);
		}
		else
		{
			if (EpisodeManager.FglAntiHackMessage)
				ConsiderationsBoxManager.ShowText(StringsEnum.AntiHackMessageFgl);
			else
				ConsiderationsBoxManager.ShowText(StringsEnum.AntiHackMessage);
		}
	}

	public void InitOptions()
	{
		SetMusicOptionGraphic();
		SetSoundsOptionGraphic();
	}

	public void OnClickOptionsMusic()
	{
		PlayMouseClick();
		OptionsManager.ToggleMusic();
		SetMusicOptionGraphic();
	}

	public void OnClickOptionsSound()
	{
		PlayMouseClick();
		OptionsManager.ToggleSound();
		SetSoundsOptionGraphic();
	}

	void SetSoundsOptionGraphic()
	{
		if (soundsOptionText != null)
		{
			soundsOptionText.text = OptionsManager.IsSoundEnabledAsString;
		}
		else if (soundsOptionImage != null)
		{
			if (OptionsManager.SoundsEnabled)
				soundsOptionImage.sprite = soundsOnOptionSprite;
			else
				soundsOptionImage.sprite = soundsOffOptionSprite;
		}
	}

	void SetMusicOptionGraphic()
	{
		if (musicOptionText != null)
		{
			musicOptionText.text = OptionsManager.IsMusicEnabledAsString;
		}
		else if (musicOptionImage != null)
		{
			if (OptionsManager.MusicEnabled)
				musicOptionImage.sprite = musicOnOptionSprite;
			else
				musicOptionImage.sprite = musicOffOptionSprite;
		}
	}

	public void OpenUrlNewPage(string url)
	{
		Application.OpenURL(url);
	}

	public void ChangeCursor(string resource)
	{
		Vector2 cursorHotSpot;

		// Only the selected-object cursor has its hotspot at its centre, (16, 16) in pixels as
		// elsewhere. All others use the top-left corner.
		if (resource == ResourcesEnum.ObjectSelectedCursor.ToString())
			cursorHotSpot = new Vector2(16f, 16f);
		else
			cursorHotSpot = new Vector2(0, 0);
		
		Cursor.SetCursor(Resources.Load<Texture2D>(resource), cursorHotSpot, CursorMode.Auto);
	}

	/// <summary>
	/// Hace crecer el tamaño un 20% del GameObject
	/// </summary>
	public void OnEnterScaleUp(GameObject target)
	{
		// ScaleTo sets an absolute scale, so the target is assumed to rest at scale 1; Z is left
		// at 1.
		iTween.ScaleTo(target, new Vector3(1.2f, 1.2f, 1f), 0.5f);
	}

	/// <summary>
	/// Deshace el crecimiento de OnEnterScaleUp
	/// </summary>
	public void OnExitScaleDown(GameObject target)
	{
		iTween.ScaleTo(target, new Vector3(1f, 1f, 1f), 0.5f);
	}
			
	/// <summary>
	/// Returns false when the check is off or the URL list is empty. Otherwise it returns true
	/// unless Application.absoluteURL contains one of the entries as a case-sensitive substring.
	/// For example, with entries X and Y and a URL containing Y, X sets hacked to true, then Y
	/// resets it to false and the loop stops.
	/// </summary>
	public bool IsHacked()
	{
		bool hacked = false;

		if (EpisodeManager.AntiHackActive)
		{
			foreach (string url in EpisodeManager.AntiHackUrls)
			{
				if (Application.absoluteURL.Contains(url))
				{
					hacked = false;
					break;
				}
				else
				{
					hacked = true;
				}
			}
		}

		return hacked;
	}
	#endregion
}
