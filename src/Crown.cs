using TalreLia.StageSystem;

/// <summary>
/// One crown per regular stage. A crowned clear is saved as the stage's best score 1.
/// </summary>
public static class Crown
{
    public static int TotalCount { get { return Stages.Data.Length; } }

    public static int CollectCount { get; private set; }

    public static bool IsCrowned(int level)
    {
        return StageScoreManager.Default.GetBestScore(level) == 1;
    }

    public static void Init()
    {
        CollectCount = 0;
        for (int level = 1; level <= TotalCount; level++)
        {
            if (IsCrowned(level))
                CollectCount++;
        }
    }
}
