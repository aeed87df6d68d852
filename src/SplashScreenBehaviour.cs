using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades the screen in, shows streaming progress for the game scene while it is not yet loadable,
/// then fades out and loads the main menu.
/// </summary>
public class SplashScreenBehaviour : MonoBehaviour
{
    public GameObject progressBarObject;
    public RectTransform progressBar;
    public Text progressText;
    public Image fadeImage;

    private float maxBarWidth;

    void Awake ()
    {
        // If the game scene is already streamed the bar stays hidden; otherwise the bar's starting
        // width is kept as its full length.
        if (Application.CanStreamedLevelBeLoaded ((int)LevelIndex.GAME)) {
            progressBarObject.SetActive (false);
        }
        else {
            maxBarWidth = progressBar.sizeDelta.x;
        }
    }

    void Start ()
    {
        fadeImage.gameObject.SetActive (true);
        StartCoroutine (SceneFade ());
    }

    void Update ()
    {
        if (progressBarObject.activeInHierarchy) {
            float value = Application.GetStreamProgressForLevel ((int)LevelIndex.GAME);
            Vector2 tempSize = progressBar.sizeDelta;
            // Progress runs 0 to 1: a 400-wide bar at 0.37 becomes 148 wide and reads "37%".
            tempSize.x = maxBarWidth * value;
            progressBar.sizeDelta = tempSize;
            progressText.text = string.Format ("{0}%", Mathf.FloorToInt (value * 100f));
        }
    }

    IEnumerator SceneFade() {
        yield return StartCoroutine (Fade (fadeImage, 1f, 0f));
        yield return new WaitForSeconds (3f);
        while (!Application.CanStreamedLevelBeLoaded ((int)LevelIndex.GAME)) {
            yield return null;
        }
        yield return StartCoroutine (Fade (fadeImage, 0f, 1f));
        SceneManager.LoadScene ((int)LevelIndex.MAIN_MENU);
    }

    IEnumerator Fade(Image image, float alphaFrom, float alphaTo){
        float timer = 0;
        Color color = image.color;
        // Runs about one second whatever the frame rate; the first frame always shows alphaFrom.
        while (timer < 1f) {
            color.a = Mathf.Lerp (alphaFrom, alphaTo, timer);
            image.color = color;
            yield return null;
            timer += Time.deltaTime;
        }
        // The loop exits before reaching exactly 1, so the final alpha is set explicitly.
        color.a = alphaTo;
        image.color = color;
    }

}
