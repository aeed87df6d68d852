/*
 * A toggle button for music or for sounds, chosen by isMusic. A click plays the click sound,
 * toggles the option in OptionsManager and refreshes the on/off sprite. Hovering shows
 * commentaryText, and leaving clears it at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsButtonBehaviour : MonoBehaviour
{
    public Sprite onSprite;
    public Sprite offSprite;
    public bool isMusic = true;
    public string commentaryText;
    private Image optionImage;

    private void Start()
    {
        optionImage = GetComponent<Image>();
        // The sprite starts from the option's current value.
        SetSprite();
    }

    public void OnClick()
    {
        AudioManager.PlayMouseClip();
        if (isMusic)
        {
            OptionsManager.ToggleMusic();
        }
        else
        {
            OptionsManager.ToggleSound();
        }
        SetSprite();
    }

    public void OnMouseEnter()
    {
        CommentaryManager.ShowCommentary(this, commentaryText, 0f);
    }

    public void OnMouseExit()
    {
        CommentaryManager.ClearCommentary(this, 0f);
    }

    /// <summary>
    /// The sprite is read back from OptionsManager rather than flipped, so the icon always matches
    /// the stored option.
    /// </summary>
    private void SetSprite()
    {
        if (isMusic)
        {
            optionImage.sprite = OptionsManager.MusicEnabled ? onSprite : offSprite;
        }
        else
        {
            optionImage.sprite = OptionsManager.SoundsEnabled ? onSprite : offSprite;
        }
    }
}
