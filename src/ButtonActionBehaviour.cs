/*
 * Provides simple actions for UI events to call: showing or hiding an object, showing one object
 * while hiding rootParent, opening a URL and loading a scene by name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonActionBehaviour : MonoBehaviour
{
    /// <summary>
    /// Only ShowObjectAndHideRoot uses this, and it must be assigned for that call.
    /// </summary>
    public GameObject rootParent;

    public void HideObject(GameObject objectToHide)
    {
        objectToHide.SetActive(false);
    }

    public void ShowObject(GameObject objectToShow)
    {
        objectToShow.SetActive(true);
    }

    public void ShowObjectAndHideRoot(GameObject objectToShow)
    {
        objectToShow.SetActive(true);
        rootParent.SetActive(false);
    }

    /// <summary>
    /// Waits the given number of seconds, then deactivates the object. It only runs when started
    /// with StartCoroutine.
    /// </summary>
    IEnumerator HideObjectAfterSeconds(GameObject objectToHide, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        objectToHide.SetActive(false);
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
