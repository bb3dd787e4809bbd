/*
 * Keeps stage statistics in PlayerPrefs under fixed keys. Per-stage keys append the id to a
 * prefix. Nothing is cached, so each getter reads PlayerPrefs again. Default is a shared instance.
 */
using UnityEngine;

namespace TalreLia.StageSystem
{
    /// <summary>
    /// Stage progress, plays, failures and best scores. Everything is kept in PlayerPrefs.
    /// </summary>
    public class StageScoreManager
    {
        public static StageScoreManager Default { get; } = new StageScoreManager();

        private const string MaxClearStageIDKey = "MaxClearStageID";
        private const string TotalPlayCountKey = "TotalPlayCount";
        private const string FailCountKeyPrefix = "FailCount_";
        private const string BestScoreKeyPrefix = "BestScore_";

        public int MaxClearStageID
        {
            get { return PlayerPrefs.GetInt(MaxClearStageIDKey, 0); }
            set { PlayerPrefs.SetInt(MaxClearStageIDKey, value); }
        }

        public int TotalPlayCount
        {
            get { return PlayerPrefs.GetInt(TotalPlayCountKey, 0); }
        }

        public void StartStage(int id)
        {
            // The id is not used here; only the total goes up, for example from 4 to 5.
            PlayerPrefs.SetInt(TotalPlayCountKey, TotalPlayCount + 1);
        }

        public void Fail(int id)
        {
            // For example, id 3 uses the key "FailCount_3", which counts up from 0.
            string key = FailCountKeyPrefix + id;
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 1);
        }

        /// <summary>
        /// Raises MaxClearStageID to id and keeps the higher of the saved and the new score.
        /// </summary>
        public void Success(int id, int score)
        {
            // Taking the max keeps progress when an earlier stage is replayed: with 7 saved,
            // Success(3, …) leaves 7.
            MaxClearStageID = Mathf.Max(MaxClearStageID, id);
            // The test is strictly greater, so an equal score is not written again. Since a
            // missing score reads as 0, a score of 0 or less is never saved.
            if (score > GetBestScore(id))
            {
                PlayerPrefs.SetInt(BestScoreKeyPrefix + id, score);
            }
        }

        public int GetBestScore(int id)
        {
            return PlayerPrefs.GetInt(BestScoreKeyPrefix + id, 0);
        }
    }
}
