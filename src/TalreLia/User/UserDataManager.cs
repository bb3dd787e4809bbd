using System;
using System.Globalization;
using TalreLia.StageSystem;
using UnityEngine;

namespace TalreLia.User
{
    /// <summary>
    /// Play and login-day counts. Init counts a login day once per calendar day.
    /// </summary>
    public class UserDataManager : SettingsObject<UserDataManager>, IInitializable
    {
        private const string TotalLoginDaysKey = "TotalLoginDays";
        private const string LastLoginDateKey = "LastLoginDate";

        public int GetTotalGames()
        {
            return StageScoreManager.Default.TotalPlayCount;
        }

        public int GetTotalLoginDays()
        {
            return PlayerPrefs.GetInt(TotalLoginDaysKey, 0);
        }

        /// <summary>
        /// On the first run of a new day it counts the day and sets Game.IsNewLogin.
        /// </summary>
        public void Init()
        {
            if (IsInitialized)
            {
                return;
            }
            IsInitialized = true;

            string today = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (PlayerPrefs.GetString(LastLoginDateKey, string.Empty) == today)
            {
                return;
            }
            PlayerPrefs.SetString(LastLoginDateKey, today);
            PlayerPrefs.SetInt(TotalLoginDaysKey, GetTotalLoginDays() + 1);
            Game.IsNewLogin = true;
        }
    }
}
