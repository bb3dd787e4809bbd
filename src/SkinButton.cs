/*
 * One entry in the skin list. Init is called each time the window is prepared and sets the sprite,
 * the lock state, the progress gauge and the click handler. Flash briefly tints the button grey
 * and back, starting from the colour that Init recorded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SkinButton : MonoBehaviour
{
	[SerializeField] Button button;
	[SerializeField] Image skinImage;
	[SerializeField] Image lockImage;
	[SerializeField] Image progressGauge;
	[SerializeField] Image wakuImage;

	Color defaultButtonColor;

	/// <summary>
	/// Clearing the listeners first means that calling Init again never leaves several handlers on
	/// the same button.
	/// </summary>
	internal void Init(bool unlocked, Sprite sprite, float progress, System.Action onClick)
	{
		// ボタンの色
		defaultButtonColor = button.image.color;

		// ボタンにスキン画像設定
		skinImage.sprite = sprite;
		// 未解放ならロック表示
		lockImage.enabled = !unlocked;
		// ボタンにクリックイベント設定しなおし
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() => onClick());

		// 解放済みなら進捗ゲージ切る
		if (unlocked)
		{
			// The gauge's parent is switched off rather than the gauge, so the gauge's frame or
			// background is hidden along with the fill.
			progressGauge.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			progressGauge.fillAmount = progress;
		}
	}

	internal void SetSelected(bool selected)
	{
		wakuImage.enabled = selected;
	}

	internal void Flash()
	{
		StartCoroutine(_Flash());
	}

	/// <summary>
	/// Two 0.075 s lerps give a round trip of about 0.15 s: to grey (0.75, 0.75, 0.75) and back to
	/// the colour that Init stored.
	/// </summary>
	IEnumerator _Flash()
	{
		var from = defaultButtonColor;
		var to = new Color(0.75f, 0.75f, 0.75f);
		yield return LerpUtil.Lerp(0.075f, t =>
		{
			button.image.color = Color.Lerp(from, to, t);
		});
		yield return LerpUtil.Lerp(0.075f, t =>
		{
			button.image.color = Color.Lerp(to, from, t);
		});
	}
}
