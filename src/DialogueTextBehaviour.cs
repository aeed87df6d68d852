/*
 * Keeps a dialogue text box anchored above a followed RectTransform, moving it every frame in a
 * coroutine until the target is destroyed. FollowTransform stores the coroutine and starts it only
 * while the component is enabled. OnEnable resumes the same iterator and switches off
 * RelativePositionBehaviour so only one of them moves the box, and OnDisable stops it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DialogueTextBehaviour : MonoBehaviour {
	
	private IEnumerator followCoroutine = null;

	private void OnEnable() {
		RelativePositionBehaviour relativePosComponent = GetComponent<RelativePositionBehaviour>();
		if(relativePosComponent != null)
		{	
			relativePosComponent.enabled = false;
		}
		if (followCoroutine != null) {
			StartCoroutine(followCoroutine);
		}
	}

	private void OnDisable() {
		if (followCoroutine != null) {
			StopCoroutine(followCoroutine);
		}
	}

	public void FollowTransform(RectTransform transform)
	{
		// Stopping any earlier follow first keeps a single coroutine moving the box; a null target
		// just clears it.
		if (followCoroutine != null) {
			StopCoroutine(followCoroutine);
		}
		if (transform != null) {
			followCoroutine = FollowTransformRoutine(transform);
			if(enabled)
			{
				StartCoroutine(followCoroutine);
			}
		} else {
			followCoroutine = null;
		}
	}

	private IEnumerator FollowTransformRoutine(RectTransform transform)
	{
		RectTransform thisTransform = GetComponent<RectTransform>();
		RectTransform sceneBackgroundTransform = EpisodeManager.SceneBackground.GetComponent<RectTransform>();
		RectTransform canvasTransform = (RectTransform)sceneBackgroundTransform.parent;
		Vector2 nativeScreenResolution = canvasTransform.GetComponent<CanvasScaler>().referenceResolution;
		Vector2 roomResolution = EpisodeManager.Instance.roomBackgroundSize;
		while (transform != null) {
			Vector3[] followingObjCorners = new Vector3[4];
			transform.GetWorldCorners(followingObjCorners);

			// GetWorldCorners gives bottom-left, top-left, top-right, bottom-right, so x is the
			// midpoint of the target's top edge and y is that edge; dividing by the canvas scale
			// gives canvas units, then shifted by room size minus reference resolution.
			Vector2 finalPosition = new Vector2((followingObjCorners[1].x + ((followingObjCorners[2].x - followingObjCorners[1].x)/2.0f)) / canvasTransform.lossyScale.x + roomResolution.x - nativeScreenResolution.x, followingObjCorners[1].y / canvasTransform.lossyScale.y + roomResolution.y - nativeScreenResolution.y);
			Canvas.ForceUpdateCanvases();

			float rightWidthMargin = finalPosition.x + thisTransform.rect.width / 2.0f;
			float leftWidthMargin = finalPosition.x - thisTransform.rect.width / 2.0f;
			float upHeightMargin = finalPosition.y + thisTransform.rect.height;

			float xAdjust = 0.0f;
			float yAdjust = 0.0f;

			// Half the box's width lies each side of x and its full height above y, matching the
			// bottom-center pivot DialogueManager sets; a 200-wide box at x 50 has its left edge
			// at -50 and is pushed right by 50. The left edge takes priority over the right.
			if (leftWidthMargin < 0.0f) {
				xAdjust = -leftWidthMargin;
			} else {
				if (rightWidthMargin > sceneBackgroundTransform.rect.width) {
					xAdjust = -(rightWidthMargin - sceneBackgroundTransform.rect.width);
				}
			}

			if (upHeightMargin > sceneBackgroundTransform.rect.height) {
				yAdjust = -(upHeightMargin - sceneBackgroundTransform.rect.height);
			}

			thisTransform.anchoredPosition = new Vector3(finalPosition.x + xAdjust, finalPosition.y + yAdjust);

			// Waits one frame; the loop ends once the target is destroyed, since Unity's null
			// comparison is then true.
			yield return null;
		}
	} 
}
