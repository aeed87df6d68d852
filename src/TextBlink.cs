/*
 * Blinks a Text by toggling its alpha between 1 and 0 every second from Start until StopBlink is
 * called. StopBlink leaves the text fully transparent and stops the stored coroutine, and the null
 * check means a repeat call only resets the alpha.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextBlink : MonoBehaviour
{
	#region Members

	Text text;
	Coroutine routine;

	#endregion

	#region Unity Methods

	void Start()
	{
		text = GetComponent<Text>();

		routine = StartCoroutine(Blink());
	}

	#endregion

	#region Methods

	IEnumerator Blink()
	{
		while (true)
		{
			text.color = new Color(text.color.r, text.color.g, text.color.b, 1f);
			yield return new WaitForSeconds(1f);
			text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);
			yield return new WaitForSeconds(1f);
		}
	}

	public void StopBlink()
	{
		text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
		if (routine != null)
		{
			StopCoroutine(routine);
			routine = null;
		}
	}

	#endregion
}
