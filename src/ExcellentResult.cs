using TalreLia.StageSystem;
using UnityEngine;

/// <summary>
/// Decides at the goal whether the run earns the level's crown. Level 0 means no crown is at stake
/// (a challenge or an extra stage).
/// </summary>
public class ExcellentResult : MonoBehaviour
{
    public static ExcellentResult Instance { get; private set; }

    [SerializeField] Player player;
    [SerializeField] CanvasGroup excellentCanvas;

    int level;

    void Awake()
    {
        Instance = this;
        excellentCanvas.Hide();
    }

    public void Init(int level)
    {
        this.level = Stages.IsExtraStage(level) ? 0 : level;
    }

    public void NoExcellent()
    {
        level = 0;
    }

    /// <summary>
    /// Excellent when every upper bar (BarCount / 2 of them) was caught PERFECT in one streak.
    /// </summary>
    public void OnGoalStop()
    {
        if (level == 0)
            return;

        if (player.MaxSmoothCount >= Stages.Data[level - 1].BarCount / 2)
            Singletons.Instance.Goal.Excellent();
        else if (!Crown.IsCrowned(level))
            Singletons.Instance.ShowCollectCrownCanvas();
    }

    public void ShowExcellent()
    {
        excellentCanvas.Show();
        StageScoreManager.Default.Success(level, 1);
        Crown.Init();
        Singletons.Instance.CheckUnlock();
    }

    public void ForceGetCrown()
    {
        Singletons.Instance.Goal.Excellent();
    }
}
