/*
 * Drives the in-game menu: saving, returning to the main menu, and the music and sound toggles.
 * Each toggle plays the click, flips the setting in OptionsManager, then redraws its option
 * graphic. That graphic is a text label when one is assigned and otherwise an on or off sprite.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMenuBehaviour : MonoBehaviour
{
	#region Members

	public Text musicOptionText;
	public Image musicOptionImage;
	public Sprite musicOnOptionSprite;
	public Sprite musicOffOptionSprite;

	public Text soundsOptionText;
	public Image soundsOptionImage;
	public Sprite soundsOnOptionSprite;
	public Sprite soundsOffOptionSprite;

	#endregion

	#region Unity Methods

	void Start()
	{
		InitOptions();
	}

	#endregion

	#region Methods

	public void SaveGame()
	{
		// Clears existing help messages first so the save confirmation does not stack on them. The
		// new message is parented to the active room and removes itself after 3 seconds.
		HelpTextBehaviour.HideAll();

		EpisodeManager.SaveGameData();

		GameObject msg = Instantiate(EpisodeManager.HelpTextPrefab);
		msg.transform.SetParent(EpisodeManager.ActiveRoom.transform, false);
		msg.GetComponent<HelpTextBehaviour>().ShowText(StringsManager.GetStringValue("GameSaved"), 3f);

		gameObject.SetActive(false);
	}

	public void ToMainMenu()
	{
		// Loads by build index, so the MAIN_MENU value must match the scene's position in the
		// build list.
		SceneManager.LoadScene((int)LevelIndex.MAIN_MENU);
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
		// The text label takes precedence, and with neither reference set nothing is drawn.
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

	public void PlayMouseClick()
	{
		AudioManager.PlayMouseClip();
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

	#endregion
}
