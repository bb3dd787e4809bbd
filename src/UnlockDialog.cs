/*
 * Unlock announcement dialog. Show fills in the sprite and text, fades in over 0.1 s and starts
 * spinning the back light. Hide and ReShow switch the CanvasGroup and keep IsShowing in step with
 * it, and OnUse opens the skin window before hiding.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UnlockDialog : MonoBehaviour
{
	[SerializeField] Image skinImage;
	[SerializeField] Image backLightImage;
	[SerializeField] Text unlockText;

	CanvasGroup cg;

	public bool IsShowing { get; private set; }

	void Awake()
	{
		cg = GetComponent<CanvasGroup>();
	}

	public void Show(Sprite skinSprite, string unlockCondition)
	{
		IsShowing = true;

		// キャラクター画像設定
		skinImage.sprite = skinSprite;

		// 条件文設定
		unlockText.text = unlockCondition;

		// Each call starts a new RotateLight coroutine; the coroutines stop only when the object
		// is disabled or destroyed.
		StartCoroutine(RotateLight());

		// 寄ってくる
		StartCoroutine(_Show());
	}

	public void Hide()
	{
		IsShowing = false;

		// 消す
		cg.Hide();
	}

	public void ReShow()
	{
		IsShowing = true;
		cg.Show();
	}

	IEnumerator _Show()
	{
		// Raycasts are blocked at once, while buttons become clickable only after the fade
		// finishes.
		cg.blocksRaycasts = true;
		yield return LerpUtil.Lerp(0.1f, t =>
		{
			cg.alpha = t * t;
		});
		cg.interactable = true;
	}

	public void OnOk()
	{
		Hide();
	}

	public void OnUse()
	{
		Singletons.Instance.ShowSkinWindow();
		Hide();
	}

	IEnumerator RotateLight()
	{
		var tr = backLightImage.transform;
		var angle = tr.eulerAngles;
		while (true)
		{
			// Adds 1 degree per frame, so the rotation speed depends on the frame rate.
			angle.z += 1;
			tr.eulerAngles = angle;
			yield return null;
		}
	}
}
