/*
 * Shows a temporary message: ShowText sets the Text component and destroys the object after the
 * given seconds, and HideAll destroys every object tagged helpTexts at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HelpTextBehaviour : MonoBehaviour
{
	#region Methods

	public void ShowText(string text, float time)
	{
		StartCoroutine(ShowSavedGameText(text, time));
	}

	private IEnumerator ShowSavedGameText(string text, float time)
	{
		GetComponent<Text>().text = text;
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}

	public static void HideAll()
	{
		GameObject[] helpMessages = GameObject.FindGameObjectsWithTag("helpTexts");
		foreach (GameObject msg in helpMessages)
			Destroy(msg);
	}

	#endregion
}
