/*
 * Shows a challenge's result panel with three stars, one each for a time limit, a secret star and
 * a PERFECT count. Success and Fail both start the Show coroutine, which fills in the labels,
 * colours stars already held before this attempt, then blinks each star whose state changed, one
 * after another. If any star changed and the challenge is complete, a PlayerPrefs flag is set once
 * and OnDailyUnlock is raised.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChallengeResult : MonoBehaviour {

	[SerializeField]
	private CanvasGroup resultCanvas;

	[SerializeField]
	private Image star1;

	[SerializeField]
	private Image star2;

	[SerializeField]
	private Image star3;

	[SerializeField]
	private Text condition1;

	[SerializeField]
	private Text condition2;

	[SerializeField]
	private Text condition3;

	[SerializeField]
	private Text clearText;

	[SerializeField]
	private Text secText;

	[SerializeField]
	private Button retryChallengeButton;

	public static readonly Color Yellow = new Color32(255, 191, 0, 255);

	public static readonly Color Gray = Color.gray;

	public event Action OnDailyUnlock;
	public event Action OnRetryChallenge;

	void Awake() {
		secText.text = string.Empty;

		resultCanvas.Hide();
	}

	public void Success(ChallengeData data, float sec) {
		// The time is shown only when the time star wasn't held before and the run was over the
		// limit; 12.3 seconds shows as "12.30s".
		if (!data.IsSecondOKBefore && sec > data.ClearSecond) {
			secText.text = string.Format("{0:##.00}s", sec);
		}

		StartCoroutine(Show(data));
	}

	public void Fail(ChallengeData data) {

		StartCoroutine(Show(data));

	}

	IEnumerator Show(ChallengeData data) {
		if(data.IsComplete) {
			clearText.text = string.Format("Challenge {0}\nCOMPLETE!", data.Id);
		} else {
			clearText.text = string.Format("Challenge {0}", data.Id);
		}

		condition1.text = string.Format("Goal within {0}sec", data.ClearSecond);
		condition2.text = "Get a secret star";
		condition3.text = string.Format("PERFECT x{0}", data.SmoothCount);

		star1.color = Gray;
		star2.color = Gray;
		star3.color = Gray;

		// A star turns yellow here only if it is earned now and was earned before; a newly earned
		// star stays gray until Blink animates it.
		if(data.IsSecondOK && (data.IsSecondOKBefore == data.IsSecondOK)) {
			star1.color = Yellow;
		}
		if(data.IsStarOK && (data.IsStarOKBefore == data.IsStarOK)) {
			star2.color = Yellow;
		}
		if(data.IsSmoothOK && (data.IsSmoothOKBefore == data.IsSmoothOK)) {
			star3.color = Yellow;
		}

		this.resultCanvas.Show();

		yield return new WaitForSeconds(0.25f);

		var changed = false;
		if(data.IsSecondOKBefore != data.IsSecondOK) {
			changed = true;
			yield return Blink(star1);
		}
		if(data.IsStarOKBefore != data.IsStarOK) {
			changed = true;
			yield return Blink(star2);
		}
		if(data.IsSmoothOKBefore != data.IsSmoothOK) {
			changed = true;
			yield return Blink(star3);
		}

		// The flag check and set let this unlock fire only while the stored flag is still 0.
		if(changed && data.IsComplete && PlayerPrefs.GetInt(Skin.Get3StarsKey, 0) == 0) {
			PlayerPrefs.SetInt(Skin.Get3StarsKey, 1);
			OnDailyUnlock();
		}
	}

	IEnumerator Blink(Image star) {
		SoundManager.Instance.GetStar.Play();

		var scaleStart = star.transform.localScale;
		var scaleEnd = scaleStart * 2.5f;

		// The star grows to 2.5 times its scale while fading from gray to yellow, then shrinks
		// back to the starting scale.
		yield return LerpUtil.Lerp(0.2f, (t) => {
			star.color = Color.Lerp(Gray, Yellow, t);
			star.transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, t);
		});

		yield return LerpUtil.Lerp(0.1f, (t) => {
			star.transform.localScale = Vector3.Lerp(scaleEnd, scaleStart, t);
		});
		yield return new WaitForSeconds(0.2f);

	}

	public void RetryChallenge() {

		// The retry button is hidden before the retry event is raised.
		this.retryChallengeButton.gameObject.SetActive(false);
		this.OnRetryChallenge();
	}
}
