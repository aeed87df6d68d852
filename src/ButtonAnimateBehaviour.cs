/*
 * Grows a UI object to scaleTo on hover and shrinks it back to unit scale, each over half a
 * second, using iTween.ScaleTo.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAnimateBehaviour : MonoBehaviour
{
    public Texture2D defaultCursor;
    public Texture2D overButtonCursor;
    public float scaleTo = 1.1f;

    public void ScaleUp()
    {
        Button button = GetComponent<Button>();
        // Objects without a Button always grow, and non-interactable buttons do not. ScaleDown has
        // no such check, so it always restores normal size.
        if (button == null || button.interactable == true)
        {
            ScaleUp(gameObject);
        }
    }

    public void ScaleDown()
    {
        ScaleDown(gameObject);
    }

    public void ScaleUp(GameObject target)
    {
        iTween.ScaleTo(target, new Vector3(scaleTo, scaleTo, 1.0f), 0.5f);
    }

    public void ScaleDown(GameObject target)
    {
        iTween.ScaleTo(target, new Vector3(1f, 1f, 1.0f), 0.5f);
    }
}
