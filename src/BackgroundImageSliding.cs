/*
 * Cycles a list of UI images as a slideshow, cross-fading from the current image to the next every
 * ten seconds. Start shows only the first image. Update starts Slide whenever none is running, and
 * the coroutineRunning flag keeps one slide going at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundImageSliding : MonoBehaviour
{
	public Image[] backgroundList;
	int index;
	bool coroutineRunning;

	void Start()
	{
		backgroundList[0].color = new Color(1f, 1f, 1f, 1f);

		for (var i = 1; i < backgroundList.Length; i++)
		{
			backgroundList[i].color = new Color(1f, 1f, 1f, 0f);
		}
	}
    
	void Update()
	{
		if (backgroundList == null || backgroundList.Length <= 0 || coroutineRunning)
			return;

		StartCoroutine(Slide());
	}

	IEnumerator Slide()
	{
		coroutineRunning = true;

		StartCoroutine(FadeOut(backgroundList[index]));

		index++;

		// Wraps to the first image: with three images, index 2 becomes 3 and resets to 0.
		if (index == backgroundList.Length)
			index = 0;

		StartCoroutine(FadeIn(backgroundList[index]));

		yield return new WaitForSeconds(10);

		coroutineRunning = false;
	}

	IEnumerator FadeOut(Image background)
	{
		float fade = 1;

		// Alpha moves 0.05 every 0.1 s, about two seconds per fade.
		while (fade > 0)
		{
			fade -= 0.05f;

			background.color = new Color(1f, 1f, 1f, fade);

			yield return new WaitForSeconds(.1f);
		}
	}

	IEnumerator FadeIn(Image background)
	{
		float fade = 0;

		while (fade < 1)
		{
			fade += 0.05f;

			background.color = new Color(1f, 1f, 1f, fade);

			yield return new WaitForSeconds(.1f);
		}
	}
}
