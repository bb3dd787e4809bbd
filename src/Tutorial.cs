/*
 * Fades the tutorial overlay in, and on completion saves "TutorialCompleted" = 1 and destroys the
 * overlay.
 */
using System.Collections;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	[SerializeField] CanvasGroup canvasGroup;

	public void Show()
	{
		StartCoroutine(_ShowTutorial());
	}

	IEnumerator _ShowTutorial()
	{
		// Input is blocked as soon as the fade starts, but the overlay becomes interactable only
		// after alpha reaches 1, with a t² ease-in over 0.25 s.
		canvasGroup.blocksRaycasts = true;
		yield return LerpUtil.Lerp(0.25f, t =>
		{
			canvasGroup.alpha = t * t;
		});
		canvasGroup.interactable = true;
	}

	public void Complete()
	{
		PlayerPrefs.SetInt("TutorialCompleted", 1);
		Destroy(gameObject);
	}
}
