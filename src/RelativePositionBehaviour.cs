/*
 * Places a UI element at a fraction of its parent's rect size, recomputed every frame, and turns
 * off any DialogueTextBehaviour on the same object when enabled.
 */
using UnityEngine;

public class RelativePositionBehaviour : MonoBehaviour
{
    private RectTransform parentTransform;

    public Vector2 RelativePosition { get; set; }

    private void OnEnable()
    {
        DialogueTextBehaviour dtb = GetComponent<DialogueTextBehaviour>();
        if (dtb != null)
        {
            dtb.enabled = false;
        }
    }

    void Update()
    {
        if (parentTransform == null && transform.parent != null)
        {
            parentTransform = transform.parent.GetComponent<RectTransform>();
        }

        Vector3 newPosition = Vector3.zero;        
        float parentWidth = parentTransform.rect.width;
        float parentHeight = parentTransform.rect.height;
        // For a parent 800 wide and 600 high, RelativePosition (0.25, -0.5) gives local position
        // (200, -300, 0).
        newPosition.x = parentWidth * RelativePosition.x;
        newPosition.y = parentHeight * RelativePosition.y;
        transform.localPosition = newPosition;
    }
}
