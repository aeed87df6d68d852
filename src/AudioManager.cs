/*
 * Plays sound effects and background music through static methods that route to one registered
 * component. Awake stores the instance and its AudioSource in static properties. Each StartMusic
 * overload forwards to StartMusic(clip, volume), which runs a coroutine on that instance: it fades
 * the source out over 0.5 s, swaps the clip, and fades back in over 0.1 s if music is enabled.
 * Music calls do nothing while no instance is registered, and one-shot effects are gated by
 * OptionsManager.SoundsEnabled.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Clase que se encarga de reproducir los clips de audio
/// </summary>
public class AudioManager : BaseManager
{
	#region Props

	static AudioManager Instance { get; set; }

	public static AudioClip MouseClickClip { get; set; }
	public static AudioClip ObjectsInteractionClip { get; set; }

	static AudioSource MusicPlayer { get; set; }

	public static float MusicVolume { get; set; }
	public static bool MusicRestartsOnRoomChange { get; set; }

	public static AudioClip CurrentMusicClip { get { return MusicPlayer.clip; } }

	#endregion

	#region Unity Methods

	void Awake()
	{
		Instance = this;
		MusicPlayer = GetComponent<AudioSource>();
		MusicVolume = 1f;
		MusicRestartsOnRoomChange = true;
	}

	void OnDestroy()
	{
		// Clears the statics only when they still point at this object, so destroying an older
		// manager does not unregister a newer one.
		if (Instance == this)
		{
			Instance = null;
		}

		if (MusicPlayer == GetComponent<AudioSource>())
		{
			MusicPlayer = null;
		}
	}

	#endregion

	#region Methods

	public static void PlayOneShot(AudioClip clip, float volume = 1f)
	{
		if (OptionsManager.SoundsEnabled && clip != null)
			AudioSource.PlayClipAtPoint(clip, Vector3.zero, volume);
	}

	public static void PlayMouseClip()
	{
		PlayOneShot(MouseClickClip);
	}

	public static void StartMusic()
	{
		if (MusicPlayer != null)
		{
			StartMusic(MusicPlayer.clip, MusicVolume);
		}
	}

	public static void StartMusic(ResourcesEnum resource)
	{
		StartMusic(resource, MusicVolume);
	}

	public static void StartMusic(ResourcesEnum resource, float volume)
	{
		// The enum name is the Resources path; a clip that fails to load leaves the music
		// unchanged.
		AudioClip clip = Resources.Load<AudioClip>(resource.ToString());

		if (clip != null)
		{
			StartMusic(clip, volume);
		}
	}

	public static void StartMusic(AudioClip clip)
	{
		StartMusic(clip, MusicVolume);
	}

	public static void StartMusic(AudioClip clip, float volume)
	{
		if (Instance != null)
		{
			Instance.StartCoroutine(ChangeMusicCoroutine(clip, volume));
		}
	}

	public static void StopMusic()
	{
		if (Instance != null)
		{
			Instance.StartCoroutine(StopMusicCoroutine());
		}
	}

	static IEnumerator ChangeMusicCoroutine(AudioClip clip, float volume)
	{
		iTween.AudioTo(MusicPlayer.gameObject, 0f, MusicPlayer.pitch, 0.5f);
		yield return new WaitForSeconds(0.5f);

		MusicPlayer.Stop();
		MusicPlayer.clip = clip;
		// When music is off the new clip is still stored, so a later parameterless StartMusic
		// plays it.
		if (OptionsManager.MusicEnabled)
		{
			MusicPlayer.Play();
			iTween.AudioTo(MusicPlayer.gameObject, volume, MusicPlayer.pitch, 0.1f);
		}
	}

	static IEnumerator StopMusicCoroutine()
	{
		iTween.AudioTo(MusicPlayer.gameObject, 0f, MusicPlayer.pitch, 0.5f);
		yield return new WaitForSeconds(0.5f);
		MusicPlayer.Stop();
	}
	#endregion
}
