/*
 * Base class for clickable UI elements. OnClick plays customAudioClip, or the shared mouse-click
 * clip when none is set, unless hasToPlaySoundOnClick is off.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ButtonBehaviour : MonoBehaviour
{
    public AudioClip customAudioClip = null;
    public bool hasToPlaySoundOnClick = true;

    virtual public void OnClick()
    {
        if (hasToPlaySoundOnClick)
        {
            AudioManager.PlayOneShot(customAudioClip == null ? AudioManager.MouseClickClip : customAudioClip, 1.0f);
        }
    }
}
