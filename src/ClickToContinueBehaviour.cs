/*
 * Handles the first click on a title screen: it stops the blinking prompt, fades the menu buttons
 * in from zero alpha, hides other objects and destroys its own object after timeToContinue
 * seconds. Later clicks are ignored. The fades run as coroutines of this component, so destroying
 * it cuts short any fade that has not finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ClickToContinueBehaviour : MonoBehaviour
{
	#region Members

	public GameObject[] menuButtons;
	public GameObject[] objectsToHide;
	public float timeToContinue = 1.5f;

	Text blinkText;
	bool clicked;

	#endregion

	#region Unity Methods

	void Start()
	{
		blinkText = transform.Find("BlinkText").GetComponent<Text>();

		foreach (GameObject menuButton in menuButtons)
			menuButton.SetActive(false);
	}

	#endregion

	#region Methods

	public void MouseClick()
	{
		if (clicked)
			return;

		clicked = true;
		blinkText.SendMessage("StopBlink");

		foreach (GameObject menuButton in menuButtons)
		{
			menuButton.SetActive(true);

			var image = menuButton.GetComponent<Image>();
			var text = menuButton.GetComponent<Text>();

			// An Image is preferred, so a button with both components only has its Image faded.
			if (image != null)
			{
				image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
				StartCoroutine(ShowObject(image));
			}
			else if (text != null)
			{
				text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
				StartCoroutine(ShowObject(text));
			}
		}

		foreach (GameObject o in objectsToHide)
			o.SetActive(false);

		StartCoroutine(DestroyAfterSeconds(gameObject, timeToContinue));
	}

	IEnumerator ShowObject(MaskableGraphic graphics)
	{
		Color color = graphics.color;
		// Each step waits increment seconds and adds increment alpha, so reaching alphaMax takes
		// about alphaMax seconds. With timeToContinue 1.5, increment is about 0.067, and alpha 1
		// needs 15 steps, roughly one second.
		float increment = (1/timeToContinue)/10;
		float alphaMax = 1f;

		if (graphics.gameObject.name == "Background")
			alphaMax = 0.4f;

		while (color.a < alphaMax)
		{
			yield return new WaitForSeconds(increment);
			color = new Color(color.r, color.g, color.b, color.a + increment);
			graphics.color = color;
		}
	}

	IEnumerator DestroyAfterSeconds(GameObject gameObject, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		Destroy(gameObject);
	}

	#endregion
}
