/*
 * Checks the single rules behind the game's features rather than whole flows. Among them are stage
 * progress and best scores, skin thresholds, counting logins by calendar day, which bars hold,
 * seeded extra stages, and when Skip and the crown are offered. Each test seeds PlayerPrefs
 * through the harness. Some tests then call game classes directly, and others move the player by
 * hand to reach a state within a few frames.
 */
using System;
using System.Linq;
using TalreLia.Ads;
using TalreLia.StageSystem;
using TalreLia.User;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.H;

namespace Tests
{
    /// <summary>The rules and branches that the game's jobs rest on.</summary>
    public class GameRuleTests
    {
        /// <summary>
        /// A date offset by the given number of days from today, in the yyyy-MM-dd form saved as
        /// LastLoginDate; 0 is today and -3 is three days back.
        /// </summary>
        static string Day(int offset) => DateTime.Today.AddDays(offset).ToString("yyyy-MM-dd");
        /// <summary>
        /// Positions of every Obstacle(Clone), visible or not, in scene order, so two layouts can
        /// be compared.
        /// </summary>
        static Vector3[] Bars() => Engine.SceneObjects().Where(o => o.name == "Obstacle(Clone)").Select(o => o.transform.position).ToArray();
        /// <summary>
        /// The player hangs on a bar when its rope line has two points.
        /// </summary>
        static bool Roped => ThePlayer.GetComponent<LineRenderer>().positionCount == 2;

        [Fact]
        public void StageProgressKeepsTheHighestClearAndTheBestScore()
        {
            Start();
            var stages = StageScoreManager.Default;
            // Success takes a stage and a score; the later, lower clears and the lower score must
            // not reduce the highest clear of 5 or Stage 3's best score of 1.
            stages.Success(5, 0);
            stages.Success(3, 1);
            stages.Success(3, 0);
            stages.Success(2, 0);
            stages.StartStage(2);
            stages.StartStage(3);
            // Init re-reads the crowns; only Stage 3 kept a best score of 1, so one crown is
            // expected.
            Crown.Init();
            Assert.Equal(5, stages.MaxClearStageID);
            Assert.Equal(1, stages.GetBestScore(3));
            Assert.Equal(1, Crown.CollectCount);
            Assert.True(Crown.IsCrowned(3));
            Assert.False(Crown.IsCrowned(2));
            // The two StartStage calls account for the expected two total games.
            Assert.Equal(2, UserDataManager.Instance.GetTotalGames());
        }

        [Fact]
        public void SkinsUnlockAtTheirThresholdsAndShowTheirProgress()
        {
            Start("Main", () =>
            {
                PlayerPrefs.SetInt("MaxClearStageID", 15);
                PlayerPrefs.SetInt("TotalPlayCount", 30);
                PlayerPrefs.SetInt("AnotherGoal21", 1);
                PlayerPrefs.SetInt("TotalLoginDays", 2);
                PlayerPrefs.SetString("LastLoginDate", Day(0));
                // Levels 1 to 3 each get a best score, so there are three crowns.
                for (int level = 1; level <= 3; level++) PlayerPrefs.SetInt("BestScore_" + level, 1);
            });
            // Every index from 0 to TotalCount - 1 is tested, so the list shows exactly which
            // skins these prefs open.
            var unlocked = Enumerable.Range(0, Skin.TotalCount).Where(Skin.IsUnlocked);
            Assert.Equal(new[] { 0, 1, 2, 4, 5, 8, 10, 13 }, unlocked);
            Assert.Equal(0.5f, Skin.GetProgress(3));
            Assert.Equal(0.6f, Skin.GetProgress(6));
            Assert.Equal(0.3f, Skin.GetProgress(14));
            Assert.Equal(1f, Skin.GetProgress(8));
            Assert.Equal(11, Skin.GetUnlockSkinIndex(3));
            Assert.False(Skin.IsUnlockDay(4));
        }

        [Fact]
        public void LoginDaysCountOncePerCalendarDay()
        {
            Start("Main", () =>
            {
                PlayerPrefs.SetInt("TotalLoginDays", 5);
                // A login already recorded today must leave the count at 5.
                PlayerPrefs.SetString("LastLoginDate", Day(0));
            });
            Run("frames 20");
            Assert.Equal(5, UserDataManager.Instance.GetTotalLoginDays());
            Assert.False(Game.IsNewLogin);

            // Start runs again in the same test and resets the engine, so the second case starts
            // fresh.
            Start("Main", () =>
            {
                PlayerPrefs.SetInt("TotalLoginDays", 2);
                PlayerPrefs.SetString("LastLoginDate", Day(-3));
            });
            Run("frames 20");
            // A gap of three days still adds only one day: 2 becomes 3.
            Assert.Equal(3, UserDataManager.Instance.GetTotalLoginDays());
            Assert.Equal("Day 3", Text("UnlockText"));
            Assert.False(Game.IsNewLogin);
        }

        [Fact]
        public void OnlyUpperBarsAreCatchableAndTheHiddenBarGivesWayAfterTwoUnits()
        {
            Play();
            // Five frames in, the press meets no upper bar, so no rope appears.
            Run("frames 5", "down", "frames 2");
            Assert.False(Roped);
            // Sixteen frames later the press catches a bar, with the player between x -1 and -0.7.
            Run("up", "frames 16", "down", "frames 2");
            Assert.InRange(ThePlayer.transform.position.x, -1f, -0.7f);
            Assert.True(Roped);

            // A fresh run in which the bar reached after 90 frames does not hold.
            Play();
            Run("frames 90", "down", "frames 2");
            Assert.False(Roped);
        }

        [Fact]
        public void ExtraStagesAreSeededSoARetryGetsTheSameStage()
        {
            Play(() => PlayerPrefs.SetInt("MaxClearStageID", 100));
            // With 100 levels cleared and no extra clears saved, the run is Extra 1.
            Assert.Equal("Extra 1", Engine.SceneObjects().First(o => o.name == "LevelText").GetComponent<Text>().text);
            var bars = Bars();
            Fall();
            Run("tap Retry", "frames 3");
            // Assert.Equal compares the arrays element by element, so every bar must come back at
            // exactly the same position after the retry.
            Assert.Equal(bars, Bars());
        }

        [Fact]
        public void LevelBoardAddsTheExtraBoxOnceAllAreCleared()
        {
            Start("Main", () =>
            {
                PlayerPrefs.SetInt("MaxClearStageID", 100);
                PlayerPrefs.SetInt("ExtraClearedLevel", 2);
            });
            Run("frames 20", "tap Levels");
            var boxes = Engine.SceneObjects().Where(o => o.name == "ChallengeBox(Clone)").ToList();
            // One box per regular level, plus the extra box at index 100.
            Assert.Equal(101, boxes.Count);
            Assert.Equal("Ex", boxes[100].GetComponentInChildren<Text>().text);
            // Every regular box has the same fill; the Color32 is converted to Color for the
            // comparison.
            Assert.All(boxes.Take(100), b => Assert.Equal(new Color32(255, 124, 3, 255), (Color)b.GetComponent<Image>().color));
            Run("tap ChallengeBox(Clone)#100", "frames 1");
            // Two extra clears are saved, so the extra box plays Extra 3.
            Assert.Equal("Extra 3", Text("LevelText"));
        }

        [Fact]
        public void ChallengeResultKeepsOldStarsLitAndBlinksOnlyNewOnes()
        {
            // Read before Start so that the prefs key for today's star result can be built from
            // its Id.
            var today = DailyChallenge.TodayChallenge;
            Start("Main", () =>
            {
                PlayerPrefs.SetInt("TutorialCompleted", 1);
                PlayerPrefs.SetInt($"Challenge{today.Id}Star", 1);
                // NextGame survives because Start sets it to Home before invoking the callback, so
                // the scene opens straight into the challenge.
                GameDecider.NextGame = GameType.Challenge;
            });
            // No Star object is expected in this run.
            Assert.Null(Get<Star>());
            Run("frames 20", "tap TapDetector", "frames 5");
            // Meeting the PERFECT count and then failing brings up the result screen with the
            // streak condition met.
            ThePlayer.MaxSmoothCount = today.SmoothCount;
            Fall();
            Assert.Equal($"Challenge {today.Id}", Text("ChallengeClearText"));
            Image Star(int n) => Find("Star" + n).GetComponent<Image>();
            // Right after the result, star 1 is gray and star 2 yellow; star 3 turns yellow only
            // after 60 more frames, with the GetStar sound playing.
            Assert.Equal(ChallengeResult.Gray, Star(1).color);
            Assert.Equal(ChallengeResult.Yellow, Star(2).color);
            Run("frames 60");
            Assert.Equal(ChallengeResult.Yellow, Star(3).color);
            Assert.True(SoundManager.Instance.GetStar.isPlaying);
            // Not all three stars were earned, so Get3Stars stays 0.
            Assert.Equal(0, PlayerPrefs.GetInt("Get3Stars"));
        }

        [Fact]
        public void SkipIsNotOfferedForAClearedLevel()
        {
            Play(() =>
            {
                PlayerPrefs.SetInt("MaxClearStageID", 3);
                // Set in the callback because Start resets CurrentLevel to 0 before invoking it;
                // with 3 cleared, Level 2 is an already cleared level.
                Game.CurrentLevel = 2;
            });
            Fall();
            Run("frames 300", "tap Retry", "frames 3");
            Fall();
            Assert.True(Visible("Retry"));
            // The video is loaded here, so the cleared level is what keeps Skip hidden.
            Assert.True(AdManager.Instance.IsRewardBasedVideoLoaded());
            Assert.False(Visible("Skip"));
        }

        [Fact]
        public void TheHiddenGoalOfLevel11UnlocksItsSkin()
        {
            Play(() => PlayerPrefs.SetInt("MaxClearStageID", 10));
            // With 10 levels cleared the run is Level 11; the player is placed at rest at this
            // spot to reach the hidden goal.
            ThePlayer.transform.position = new Vector3(-12.5f, 0.5f);
            ThePlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            Run("frames 60");
            // The hidden goal ends the run with Retry rather than a clear screen, yet still saves
            // its key and unlocks its skin.
            Assert.True(Visible("Retry"));
            Assert.Equal(1, PlayerPrefs.GetInt(Skin.AnotherGoal11Key));
            Assert.Equal("Reach Hidden Goal of Level 11", Text("UnlockText"));
        }

        [Fact]
        public void TheCrownIsOfferedOnlyOnRegularLevelsWithoutOne()
        {
            Play(() =>
            {
                PlayerPrefs.SetInt("MaxClearStageID", 1);
                // Level 2 already has a best score, so its crown is already taken.
                PlayerPrefs.SetInt("BestScore_2", 1);
            });
            DropOnGoal();
            Assert.True(Visible("ClearLevelText"));
            Assert.False(Visible("Collect"));
            Assert.False(Visible("ExcellentText"));

            // An extra stage, where no crown should be offered.
            Play(() => PlayerPrefs.SetInt("MaxClearStageID", 100));
            DropOnGoal();
            Assert.True(Visible("ClearLevelText"));
            Assert.False(Visible("Collect"));
        }
    }
}
