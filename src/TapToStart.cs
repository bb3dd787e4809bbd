using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TapToStart : MonoBehaviour
{
	[SerializeField] Text text;
	[SerializeField] Text levelText;

	/// <summary>
	/// Runs forever while the component is alive, fading the text alpha from 1 to 0 over 0.5 s and
	/// back again; the colour is copied once, so its RGB values stay fixed.
	/// </summary>
	IEnumerator Start()
	{
		var color = text.color;
		for (; ; )
		{
			yield return LerpUtil.Lerp(0.5f, t =>
			{
				color.a = 1 - t;
				text.color = color;
			});
			yield return LerpUtil.Lerp(0.5f, t =>
			{
				color.a = t;
				text.color = color;
			});
		}
	}

	/// <summary>
	/// ステージ設定
	/// </summary>
	public void SetLevel(int level)
	{
		// With 100 stages, level 103 is shown as "Extra 3" and level 7 as "Level 7".
		if (Stages.IsExtraStage(level))
		{
			levelText.text = $"Extra {level - Stages.Data.Length}";
		}
		else
		{
			levelText.text = $"Level {level}";
		}
	}

	/// <summary>
	/// Challenge設定
	/// </summary>
	public void SetChallenge(ChallengeData data)
	{
		levelText.text = $"Challenge {data.Id}";
	}
}
