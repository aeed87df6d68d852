/*
 * Turns a region of a room background into a clickable hotspot and drives the mouse cursor while
 * it is hovered. SetPositionAndSize places either this rect or a separate mask rect from pixel
 * values relative to the room background size. Every frame, Update copies a matching "_Mask"
 * sprite onto that mask. Pointer events forward to OnMouseEnter and OnMouseExit, which set a
 * static hover flag and start or stop a looping cursor animation. Because the flag is static, all
 * instances share it and the latest enter or exit decides it, which LateUpdate reads to restore
 * the default cursor.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BackgroundButtonBehaviour : ButtonBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// When set to a rect other than this one, it takes the layout from SetPositionAndSize and gets
    /// a mask sprite every frame. The getter is private, so other classes can only assign it.
    /// </summary>
    public RectTransform MaskTransform { private get; set; }
    /// <summary>
    /// Its optional "mouseAnimation" attribute gives the file name prefix of the hover cursor
    /// frames. When it is null, hovering plays no animation.
    /// </summary>
    public XmlNode ButtonNode { get; set; }

    /// <summary>
    /// Shared by every instance. The animation coroutine loops on it and LateUpdate reads it.
    /// </summary>
    private static bool isMouseInside = false;
    private RectTransform thisTransform;

    void Start()
    {
        // Any instance that starts resets the shared flag, including hover state set by another
        // instance.
        isMouseInside = false;
        thisTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        if (MaskTransform != null && !MaskTransform.Equals(thisTransform))
        {
            // Keeps the text before the first space of the sprite's string form, which is the
            // sprite name, and loads "<name>_Mask" from Resources. For a sprite named "Door", this
            // loads "Door_Mask". It runs every frame.
            string maskName = thisTransform.GetComponent<Image>().sprite.ToString().Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries)[0];
            Sprite mask = Resources.Load<Sprite>(string.Format("{0}_Mask", maskName));
            MaskTransform.GetComponent<Image>().sprite = mask;
        }
    }

    void LateUpdate()
    {
        // Restores the default cursor every frame while nothing is hovered, no item is held and
        // examine mode is off, overriding leftover cursor changes.
        if (!isMouseInside && InventoryManager.Selected == null && !InventoryManager.ExamineActive)
        {
            Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), new Vector2(0, 0), CursorMode.Auto);
        }
    }

    public override void OnClick()
    {
        base.OnClick();
		// Clears the UI selection so that this background does not stay the selected object after
		// the click.
		EventSystem.current.SetSelectedGameObject(null);
        CommentaryManager.ClearCommentary(this, 0.1f);
    }

    /// <summary>
    /// Turns pixel values into normalized anchors: absPosition and size are divided by the room
    /// background size, and relPosition is added as an offset that is already normalized. With a
    /// 1000x500 background, absPosition (250,100), a zero relPosition and size (100,50), anchorMin
    /// is (0.25,0.2) and anchorMax is (0.35,0.3). Zero offsets then make the rect fill exactly
    /// those anchors.
    /// </summary>
    public void SetPositionAndSize(Vector2 absPosition, Vector2 relPosition, Vector2 size)
    {
        RectTransform maskRectTransform = GetComponent<RectTransform>();
        RectTransform rectTransform = MaskTransform == null ? maskRectTransform : MaskTransform;
        Vector2 roomBackgroundSize = EpisodeManager.Instance.roomBackgroundSize;
        Vector2 pivot = new Vector2(
            absPosition.x / roomBackgroundSize.x + relPosition.x,
            absPosition.y / roomBackgroundSize.y + relPosition.y);
        rectTransform.anchorMin = pivot;
        rectTransform.anchorMax = new Vector2(
            pivot.x + size.x / roomBackgroundSize.x,
            pivot.y + size.y / roomBackgroundSize.y);
        rectTransform.offsetMax = rectTransform.offsetMin = Vector2.zero;
        // When the mask rect holds the layout, this object's own rect is stretched to anchors 0..1
        // with zero offsets, so it fills its parent.
        if (MaskTransform != null)
        {
            maskRectTransform.anchorMin = Vector2.zero;
            maskRectTransform.anchorMax = Vector2.one;
            maskRectTransform.offsetMax = maskRectTransform.offsetMin = Vector2.zero;
        }
    }

    public void OnMouseEnter()
    {
        isMouseInside = true;

        // A hover animation has five frames named "<prefix>_01" to "<prefix>_05". The "_0" in the
        // format only gives that result for single-digit frame numbers.
        int mouseFrames = 5;
        // The animation is skipped while an inventory item is held or when no node is set. The
        // hover flag is still set in those cases.
        if (InventoryManager.Selected == null && ButtonNode != null)
        {
            List<Texture2D> pickObjectFrames = new List<Texture2D>();

            XmlAttribute mouseAnimationAttribute = ButtonNode.Attributes["mouseAnimation"];
            if (mouseAnimationAttribute == null)
            {
                for (int i = 0; i < mouseFrames; i++)
                {
                    pickObjectFrames.Add(Resources.Load<Texture2D>(string.Format("{0}_0{1}", ResourcesEnum.DefaultCursorPick.ToString(), (i + 1).ToString())));
                }
                // The coroutine is started by name so that OnMouseExit can stop it with the string
                // overload of StopCoroutine.
                StartCoroutine("PickUpMouseAnimation", pickObjectFrames);
            }
            else
            {
                string mouseAnimation = mouseAnimationAttribute.InnerText.Trim();
                for (int i = 0; i < mouseFrames; i++)
                {
                    pickObjectFrames.Add(Resources.Load<Texture2D>(string.Format("{0}_0{1}", mouseAnimation, (i + 1).ToString())));
                }
                StartCoroutine("PickUpMouseAnimation", pickObjectFrames);
            }
        }
    }

    public void OnMouseExit()
    {
        isMouseInside = false;
        StopCoroutine("PickUpMouseAnimation");
        if (InventoryManager.Selected == null)
        {
            Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), new Vector2(0, 0), CursorMode.Auto);
        }
        else
        {
            // While an item is held, leaving the hotspot restores the held-item cursor, with a
            // (16,16) hotspot, instead of the default cursor.
            Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.ObjectSelectedCursor.ToString()), new Vector2(16f, 16), CursorMode.Auto);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnMouseEnter();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnMouseExit();
    }

    /// <summary>
    /// Shows the default cursor, then steps through the frames forward and back, 0.15 s per step.
    /// With five frames, one cycle is ten steps, or 1.5 s. The flag is checked only at the start of
    /// each cycle, so the StopCoroutine call in OnMouseExit is what ends it promptly.
    /// </summary>
    private System.Collections.IEnumerator PickUpMouseAnimation(List<Texture2D> frames)
    {
        while (isMouseInside)
        {
            Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), new Vector2(0, 0), CursorMode.Auto);
            for (int i = 0; i < frames.Count; i++)
            {
                yield return new WaitForSeconds(.15f);
                Cursor.SetCursor(frames[i], new Vector2(0, 0), CursorMode.Auto);
            }
            for (int i = frames.Count - 1; i >= 0; i--)
            {
                yield return new WaitForSeconds(.15f);
                Cursor.SetCursor(frames[i], new Vector2(0, 0), CursorMode.Auto);
            }
        }
    }
}
