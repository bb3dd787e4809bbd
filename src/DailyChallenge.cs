using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DailyChallenge : MonoBehaviour
{
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] Text titleText;
    [SerializeField] Text condition1;
    [SerializeField] Text condition2;
    [SerializeField] Text condition3;

    static readonly DateTime epoch = new DateTime(2020, 1, 1);

    /// <summary>
    /// Worked out from the date alone: Id counts the days since the epoch, the stage cycles through
    /// Stages.Data, and the targets follow from that stage. The star hangs midway between the first
    /// upper and the next lower bar, where the player flies after the first swing.
    /// </summary>
    public static ChallengeData TodayChallenge
    {
        get
        {
            int day = (DateTime.Today - epoch).Days;
            StageData stage = Stages.Data[day % Stages.Data.Length];
            return new ChallengeData
            {
                Id = day + 1,
                StageId = stage.Id,
                ClearSecond = 3f + stage.BarCount * 0.5f,
                SmoothCount = Mathf.Max(1, stage.BarCount / 4),
                StarPosition = new Vector3(1.5f * (stage.IntervalX + 5.5f) - 0.7f, 1f),
            };
        }
    }

    void Awake()
    {
        Close();
    }

    public void Show()
    {
        var data = TodayChallenge;
        titleText.text = string.Format("Challenge {0}", data.Id);
        condition1.text = string.Format("Goal within {0}sec", data.ClearSecond);
        condition2.text = "Get a secret star";
        condition3.text = string.Format("PERFECT x{0}", data.SmoothCount);
        canvasGroup.Show();
    }

    public void Play()
    {
        GameDecider.NextGame = GameType.Challenge;
        SceneManager.LoadScene("Main");
    }

    public void Close()
    {
        canvasGroup.Hide();
    }
}
