/*
 * Scrolls a credits text up the screen over a translucent backdrop. Roll activates the object and
 * starts RollRoutine, which hides the listed objects and fades the backdrop to 0.3 alpha and the
 * text to full. It then waits for the Roll scroll coroutine to clear rollRoutine, fades both out,
 * restores the hidden objects and deactivates itself. Abort sets a flag that Roll checks each
 * frame, and the rolling flag blocks overlapping runs.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CreditsBehaviour : MonoBehaviour
{
	#region Members

	public Text creditsText;
	public GameObject[] objectsToHideInCredits;
	public float creditsSpeed = 40f;
	public string[] fglShowException = new string[] { "GameLogo", "LogoButton" };

	Coroutine rollRoutine;
	bool rolling;
	bool abortingRoll;

	#endregion

	#region Unity Methods

	void Start()
	{
		creditsText.text = string.Format("\n{0}\n", StringsManager.GetStringValue(StringsEnum.creditsText))
			.Replace("@version", EpisodeManager.GameVersion);
	}

	#endregion

	#region Methods

	public void Roll()
	{
		AudioManager.PlayMouseClip();

		if (rolling)
			return;

		gameObject.SetActive(true);
		StartCoroutine(RollRoutine());
	}

	public void Abort()
	{
		abortingRoll = true;
	}

	IEnumerator RollRoutine()
	{
		rolling = true;

		Image creditsBack = GetComponent<Image>();
		foreach (GameObject objectToHide in objectsToHideInCredits)
		{
			objectToHide.SetActive(false);
		}

		StartCoroutine(Fade(creditsBack, 0, 0.3f));
		StartCoroutine(Fade(creditsText, 0, 1f));
		rollRoutine = StartCoroutine(Roll(creditsText.GetComponent<RectTransform>()));

		// Roll sets rollRoutine to null when it finishes or is aborted, which is the signal to
		// continue.
		while (rollRoutine != null)
			yield return null;

		StartCoroutine(Fade(creditsBack, 0.3f, 0));
		yield return StartCoroutine(Fade(creditsText, 1f, 0));

		foreach (GameObject objectToHide in objectsToHideInCredits)
		{
			// With FglAntiHackMessage set, only objects named in fglShowException are shown again.
			if (!EpisodeManager.FglAntiHackMessage || fglShowException.Contains(objectToHide.name))
				objectToHide.SetActive(true);
		}

		rolling = false;
		abortingRoll = false;
		gameObject.SetActive(false);
	}

	IEnumerator Roll(RectTransform rect)
	{
		var position = Vector2.zero;

		do
		{
			position.y += creditsSpeed * Time.deltaTime;
			rect.anchoredPosition = position;

			yield return null;

			if (abortingRoll)
				break;
		}
		while (rect.anchoredPosition.y < rect.sizeDelta.y + Screen.height);

		rollRoutine = null;
	}

	IEnumerator Fade(Image image, float alphaFrom, float alphaTo)
	{
		float timer = 0;
		Color color = image.color;

		while (timer < 1)
		{
			color.a = Mathf.Lerp(alphaFrom, alphaTo, timer);
			image.color = color;

			yield return null;

			timer += Time.deltaTime;
		}

		color.a = alphaTo;
		image.color = color;
	}

	IEnumerator Fade(Text text, float alphaFrom, float alphaTo)
	{
		float timer = 0;
		Color color = text.color;

		while (timer < 1)
		{
			color.a = Mathf.Lerp(alphaFrom, alphaTo, timer);
			text.color = color;

			yield return null;

			timer += Time.deltaTime;
		}

		color.a = alphaTo;
		text.color = color;
	}

	#endregion
}
