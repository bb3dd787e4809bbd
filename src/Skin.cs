/*
 * Static catalogue of skins by index. The conditions array holds the unlock text, while IsUnlocked
 * and GetProgress test the same thresholds against cleared stages, games played, login days,
 * PlayerPrefs flags and crown count. Array entries and both switches must stay aligned index for
 * index, with TotalCount taken from the array length, 17. The selected skin is kept in
 * PlayerPrefs.
 */
using TalreLia.StageSystem;
using TalreLia.User;
using UnityEngine;

public class Skin
{
    /// <summary>
    /// Entry i describes the condition for skin i; entry 0 is empty because skin 0 is always
    /// unlocked.
    /// </summary>
    readonly static string[] conditions = {
        string.Empty,
        "Clear Level 2",
        "Clear Level 15",
        "Clear Level 30",
        "Play 10 Games",
        "Play 30 Games",
        "Play 50 Games",
        "Reach Hidden Goal of Level 11",
        "Reach Hidden Goal of Level 21",
        "Reach Hidden Goal of Level 31",
        "Day 2",
        "Day 3",
        "Get 3 stars in Daily Challenge",
        "Collect 3 Crowns",
        "Collect 10 Crowns",
        "Collect 50 Crowns",
        "Collect 100 Crowns",
    };

    public static int TotalCount { get { return conditions.Length; } }

    public enum IdentifyNumber { IPad = 16 }

    public static string GetUnlockConditionMessage(int index)
    {
        // No bounds check: an index outside 0 to 16 throws IndexOutOfRangeException.
        return conditions[index];
    }

    public static bool IsUnlocked(int index)
    {
        switch (index)
        {
            case 0: return true;
            case 1: return StageScoreManager.Default.MaxClearStageID >= 2;
            case 2: return StageScoreManager.Default.MaxClearStageID >= 15;
            case 3: return StageScoreManager.Default.MaxClearStageID >= 30;
            case 4: return UserDataManager.Instance.GetTotalGames() >= 10;
            case 5: return UserDataManager.Instance.GetTotalGames() >= 30;
            case 6: return UserDataManager.Instance.GetTotalGames() >= 50;
            case 7: return PlayerPrefs.GetInt(AnotherGoal11Key, 0) == 1;
            case 8: return PlayerPrefs.GetInt(AnotherGoal21Key, 0) == 1;
            case 9: return PlayerPrefs.GetInt(AnotherGoal31Key, 0) == 1;
            case 10: return UserDataManager.Instance.GetTotalLoginDays() >= 2;
            case 11: return UserDataManager.Instance.GetTotalLoginDays() >= 3;
            case 12: return PlayerPrefs.GetInt(Get3StarsKey, 0) == 1;
            case 13: return Crown.CollectCount >= 3;
            case 14: return Crown.CollectCount >= 10;
            case 15: return Crown.CollectCount >= 50;
            case 16: return Crown.CollectCount >= 100;
        }

        // Any index outside the cases counts as locked.
        return false;
    }

    public static int CurrentSkinIndex
    {
        get
        {
            // Defaults to skin 0 when nothing has been saved.
            return PlayerPrefs.GetInt("SelectedSkin", 0);
        }
        set
        {
            PlayerPrefs.SetInt("SelectedSkin", value);
        }
    }

    public static bool IsUnlockDay(int day)
    {
        // Index 0 doubles as "no unlock", which works because skin 0 needs no unlocking; days 2
        // and 3 map to skins 10 and 11.
        return GetUnlockSkinIndex(day) > 0;
    }

    public static int GetUnlockSkinIndex(int day)
    {
        switch (day)
        {
            case 2: return 10;
            case 3: return 11;
        }

        return 0;
    }

    /// <summary>
    /// PlayerPrefs keys for the flag-based conditions, where a stored 1 means the condition has
    /// been met.
    /// </summary>
    public const string AnotherGoal11Key = "AnotherGoal11";
    public const string AnotherGoal21Key = "AnotherGoal21";
    public const string AnotherGoal31Key = "AnotherGoal31";
    public const string Get3StarsKey = "Get3Stars";

    public static float GetProgress(int index)
    {
        switch (index)
        {
            case 0: return 1;
            // The ratio is clamped to 0 to 1: for skin 2, a highest cleared stage of 9 gives 9 /
            // 15 = 0.6.
            case 1: return Mathf.Clamp(StageScoreManager.Default.MaxClearStageID / 2f, 0, 1);
            case 2: return Mathf.Clamp(StageScoreManager.Default.MaxClearStageID / 15f, 0, 1);
            case 3: return Mathf.Clamp(StageScoreManager.Default.MaxClearStageID / 30f, 0, 1);
            case 4: return Mathf.Clamp(UserDataManager.Instance.GetTotalGames() / 10f, 0, 1);
            case 5: return Mathf.Clamp(UserDataManager.Instance.GetTotalGames() / 30f, 0, 1);
            case 6: return Mathf.Clamp(UserDataManager.Instance.GetTotalGames() / 50f, 0, 1);
            // Flag conditions return the stored int unclamped, so progress jumps straight from 0
            // to 1.
            case 7: return PlayerPrefs.GetInt(AnotherGoal11Key, 0);
            case 8: return PlayerPrefs.GetInt(AnotherGoal21Key, 0);
            case 9: return PlayerPrefs.GetInt(AnotherGoal31Key, 0);
            case 10: return Mathf.Clamp(UserDataManager.Instance.GetTotalLoginDays() / 2f, 0, 1);
            case 11: return Mathf.Clamp(UserDataManager.Instance.GetTotalLoginDays() / 3f, 0, 1);
            case 12: return PlayerPrefs.GetInt(Get3StarsKey, 0);
            case 13: return Mathf.Clamp(Crown.CollectCount / 3f, 0, 1);
            case 14: return Mathf.Clamp(Crown.CollectCount / 10f, 0, 1);
            case 15: return Mathf.Clamp(Crown.CollectCount / 50f, 0, 1);
            case 16: return Mathf.Clamp(Crown.CollectCount / 100f, 0, 1);
        }

        // Any index outside the cases reports no progress.
        return 0;
    }
}
