/*
 * Shows or hides a CanvasGroup completely by setting its alpha, raycast blocking and interactivity
 * together.
 */
using UnityEngine;

public static class CanvasGroupExtensions
{
	public static void Show(this CanvasGroup canvasGroup)
	{
		canvasGroup.alpha = 1f;
		canvasGroup.blocksRaycasts = true;
		canvasGroup.interactable = true;
	}

	public static void Hide(this CanvasGroup canvasGroup)
	{
		canvasGroup.alpha = 0f;
		canvasGroup.blocksRaycasts = false;
		canvasGroup.interactable = false;
	}
}
