/*
 * Drives the Main scene end to end, one player-facing feature per test. Each test seeds
 * PlayerPrefs through the harness's Start or Play callback. It then feeds the command driver
 * frames, presses, releases, taps, keys and dialog answers, and finally checks visible texts,
 * saved prefs and game state. Input is timed in frames, so counts such as the 68 frames before the
 * first press are what put the player under a bar. Game statics and the ad event are shared
 * between tests, so each test relies on the harness reset and removes any handler it adds.
 */
using System;
using System.Linq;
using EasyMobile;
using TalreLia.Ads;
using TalreLia.StageSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.H;

namespace Tests
{
    /// <summary>One test a job of the game, through the Main scene as the start program builds it.</summary>
    public class GameJobTests
    {
        /// <summary>The README's input after the tap detector: two catches, then the goal.</summary>
        public static readonly string[] ClearLevel1 = { "frames 68", "down", "frames 16", "up", "frames 81", "down", "frames 70", "up", "frames 300" };

        /// <summary>
        /// Today minus one day, in the same yyyy-MM-dd form as LastLoginDate, so the next start
        /// counts as a new calendar day; in the first test this takes TotalLoginDays from 1 to 2.
        /// </summary>
        static string Yesterday => DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");

        /// <summary>
        /// Counter for completed interstitials. xUnit builds a new instance of the class for each
        /// test, so it starts at zero in every test.
        /// </summary>
        int interstitials;
        /// <summary>
        /// Handler for Advertising.InterstitialAdCompleted that ignores the placement and only
        /// counts.
        /// </summary>
        void CountInterstitials(string placement) => interstitials++;

        [Fact]
        public void Start_ShowsTheSavedLevelAndOpensTheDay2Unlock()
        {
            // Prefs are set inside the callback because Start resets the engine first and invokes
            // the callback only afterwards, just before the scene loads.
            Start("Main", () =>
            {
                // Level 4 is cleared, so the title should offer Level 5, with 6 as the next level.
                PlayerPrefs.SetInt("MaxClearStageID", 4);
                PlayerPrefs.SetInt("TutorialCompleted", 1);
                PlayerPrefs.SetInt("TotalLoginDays", 1);
                PlayerPrefs.SetString("LastLoginDate", Yesterday);
            });
            Run("frames 20");
            var screen = Screen();
            // Each entry only has to occur somewhere in the screen dump; the bare "TipsText:"
            // entry checks only that the label is listed.
            foreach (var line in new[] { "LevelText: Level 5", "CurrentLevelText: 5", "LevelGauge: 0.04", "FromLevelText: 5", "ToLevelText: 6", "SkinCountText: 3/17", "TipsText:" })
                Assert.Contains(line, screen);
            Assert.True(Find("NewChallengeNotice").GetComponent<Image>().enabled);
            Assert.Equal("Day 2", Text("UnlockText"));
            // The login increase is already saved within the first 20 frames.
            Assert.Equal(2, PlayerPrefs.GetInt("TotalLoginDays"));
        }

        [Fact]
        public void Tutorial_ShowsOnLevel1BeforeTheFirstPlayAndOkSavesIt()
        {
            // No tutorial flag is seeded, so Level 1 counts as a first play.
            Start();
            Run("frames 20", "tap TapToStartArea", "frames 20");
            Assert.True(Visible("TutorialText"));
            // OK alone closes the text; the tap on TapDetector must then start the run, which the
            // x check shows by the player having moved right of -2.5.
            Run("tap OK", "frames 1", "tap TapDetector", "frames 10");
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));
            Assert.False(Visible("TutorialText"));
            Assert.True(ThePlayer.transform.position.x > -2.5f);
        }

        [Fact]
        public void Play_HoldCatchesTheBarAndScoresPerfectReleaseLetsGo()
        {
            // Play leaves a run just started on Level 1; the 68 frames match the first step of
            // ClearLevel1, so the press lands under the first bar.
            Play();
            Run("frames 68", "down", "frames 10");
            var rope = ThePlayer.GetComponent<LineRenderer>();
            // A caught bar shows as a rope line with two points; after release the line has none.
            Assert.Equal(2, rope.positionCount);
            Assert.Equal(1, ThePlayer.MaxSmoothCount);
            Assert.Equal("1", Text("ScoreText"));
            Assert.Equal("PERFECT!", Text("PerfectText"));
            // The camera is expected to lead the player by about three units.
            Assert.InRange(Camera.main.transform.position.x - ThePlayer.transform.position.x, 2.8f, 3.2f);
            Assert.True(Find("ProgressGauge").GetComponent<Image>().fillAmount > 0.2f);
            Run("up", "frames 1");
            Assert.Equal(0, rope.positionCount);
        }

        [Fact]
        public void Clear_SavesProgressCelebratesAndGivesTheCrown()
        {
            // The clear unlocks "Play 10 Games"; after its OK, the third crown at goal stop unlocks its own skin.
            Play(() => { PlayerPrefs.SetInt("TotalPlayCount", 9); PlayerPrefs.SetInt("BestScore_50", 1); PlayerPrefs.SetInt("BestScore_51", 1); });
            // Take(8) drops the final 300-frame wait so the test can set its own timing: 170
            // frames to reach the unlock dialog, then 130 after OK for the crown.
            Run(ClearLevel1.Take(8).ToArray());
            Run("frames 170", "tap OK", "frames 130");
            Assert.Equal("Collect 3 Crowns", Text("UnlockText"));
            Assert.Equal("Level 1\nCLEARED!", Text("ClearLevelText"));
            Assert.True(Visible("ExcellentText"));
            Assert.Equal(1, StageScoreManager.Default.MaxClearStageID);
            Assert.True(Crown.IsCrowned(1));
            // SceneObjects is not filtered by visibility, so this count includes every
            // Player(Clone) in the scene, hidden ones too.
            Assert.Equal(6, Engine.SceneObjects().Count(o => o.name == "Player(Clone)"));

            // Level 2 without a PERFECT streak: its skin unlocks and the crown is offered for a video.
            Run("tap Next", "frames 3", "tap TapToStartArea", "tap TapDetector", "frames 5");
            // Dropping straight onto the goal skips both bars, so no PERFECT is scored.
            DropOnGoal();
            Assert.Equal("Level 2\nCLEARED!", Text("ClearLevelText"));
            Assert.True(Visible("Collect"));
            Assert.False(Crown.IsCrowned(2));
            // Thirty frames give the video flow time to grant the crown and show the excellent
            // text.
            Run("tap Collect", "frames 30");
            Assert.True(Crown.IsCrowned(2));
            Assert.True(Visible("ExcellentText"));
            Assert.Equal("Clear Level 2", Text("UnlockText"));
        }

        [Fact]
        public void Fail_CountsTheTryAndOffersSkipFromTheSecondFailure()
        {
            // Nine earlier plays are seeded, so this failure is the tenth and should unlock the
            // Play 10 Games skin.
            Play(() => PlayerPrefs.SetInt("TotalPlayCount", 9));
            Fall();
            Assert.True(Visible("Retry"));
            // The first failure on a level offers only Retry.
            Assert.False(Visible("Skip"));
            Assert.Equal(10, PlayerPrefs.GetInt("TotalPlayCount"));
            // Failures are counted per level, under a key that ends in the level number.
            Assert.Equal(1, PlayerPrefs.GetInt("FailCount_1"));
            Assert.Equal("Play 10 Games", Text("UnlockText"));
            // 300 frames is the rewarded-video reload time measured in LibraryTests; waiting it
            // out lets the second failure offer Skip.
            Run("frames 300", "tap Retry", "frames 3");
            Fall();
            Assert.True(Visible("Skip"));
        }

        [Fact]
        public void RetryNextAndSkip_ShowInterstitialsFromLevels3And4AndSkipByRewardedVideo()
        {
            // The handler is added to a static event, so it is removed in finally even when an
            // assertion throws, which keeps it out of later tests.
            Advertising.InterstitialAdCompleted += CountInterstitials;
            try
            {
                // Level 2 is cleared, so the run is on Level 3.
                Play(() => PlayerPrefs.SetInt("MaxClearStageID", 2));
                Fall();
                Run("frames 300", "tap Retry", "frames 3");
                // Retrying Level 3 shows one interstitial.
                Assert.Equal(1, interstitials);
                Fall();
                // Skip depends on a loaded rewarded video; the 300 frames waited before the retry
                // cover that.
                Run("tap Skip", "frames 3");
                // Skipping counts Level 3 as cleared and loads Level 4.
                Assert.Equal(3, StageScoreManager.Default.MaxClearStageID);
                Assert.Equal("Level 4", Text("LevelText"));
                Run("tap TapToStartArea", "tap TapDetector", "frames 5");
                DropOnGoal();
                Run("tap Next", "frames 3");
                // By the Next from Level 4 the count has reached two.
                Assert.Equal(2, interstitials);
                Assert.Equal("Level 5", Text("LevelText"));
            }
            finally { Advertising.InterstitialAdCompleted -= CountInterstitials; }
        }

        [Fact]
        public void LevelBoard_ShowsTheBoxesAndCrownsAndABoxPlaysItsLevel()
        {
            Start("Main", () =>
            {
                PlayerPrefs.SetInt("MaxClearStageID", 5);
                PlayerPrefs.SetInt("BestScore_3", 1);
            });
            // Levels opens the board, and one frame lets it build its boxes.
            Run("frames 20", "tap Levels", "frames 1");
            var boxes = Engine.SceneObjects().Where(o => o.name == "ChallengeBox(Clone)").ToList();
            // There is one box per regular level; box i (zero-based) stands for level i + 1, as
            // the tap on #4 opening Level 5 shows.
            Assert.Equal(100, boxes.Count);
            // Only Level 3 has a saved best score, so the board shows one crown out of 100.
            Assert.Equal("1/100", Text("CrownCountText"));
            // Box 2 is Level 3; its last child Image is expected to be yellow, marking the crown.
            Assert.Equal(Color.yellow, boxes[2].GetComponentsInChildren<Image>().Last().color);
            // With 5 levels cleared, the box for Level 6 is playable and the box for Level 7 is
            // not.
            Assert.True(boxes[5].GetComponent<Button>().interactable);
            Assert.False(boxes[6].GetComponent<Button>().interactable);
            // Tapping the locked box leaves the board open.
            Run("tap ChallengeBox(Clone)#6", "frames 1");
            Assert.True(Visible("ChallengeBoard(Clone)"));
            Run("tap ChallengeBox(Clone)#4", "frames 1");
            Assert.Equal("Level 5", Text("LevelText"));
        }

        [Fact]
        public void ExtraStage_AfterLevel100IsPlayedAndItsClearKept()
        {
            Play(() =>
            {
                PlayerPrefs.SetInt("MaxClearStageID", 100);
                PlayerPrefs.SetInt("ExtraClearedLevel", 2);
            });
            // With 100 levels and 2 extra stages cleared, the run is expected to be Extra 3.
            Assert.Equal("Extra 3", GameObjectText("CurrentLevelText"));
            Run("frames 5");
            DropOnGoal();
            Assert.Equal("Extra 3\nCLEARED!", Text("ClearLevelText"));
            Assert.Equal(3, Game.MaxExtraClearedLevel);
            // Adding 2 to both sides still checks that regular progress stays at 100 after an
            // extra clear.
            Assert.Equal(102, StageScoreManager.Default.MaxClearStageID + 2);
        }

        /// <summary>
        /// Unlike H.Text, this takes the first object of that name whether it is visible or not, so
        /// it can read a label the running game hides.
        /// </summary>
        static string GameObjectText(string name) => Engine.SceneObjects().First(o => o.name == name).GetComponent<Text>().text;

        [Fact]
        public void DailyChallenge_PlaysTodaysChallengeAndAllThreeStarsUnlockSkin13()
        {
            // Only the tutorial flag is seeded; the expected texts are built from
            // DailyChallenge.TodayChallenge, which is read before any frame runs.
            Start("Main", () => PlayerPrefs.SetInt("TutorialCompleted", 1));
            var today = DailyChallenge.TodayChallenge;
            Run("frames 20", "tap Challenge", "frames 1");
            Assert.Equal($"Challenge {today.Id}", Text("ChallengeTitle"));
            Assert.Equal($"PERFECT x{today.SmoothCount}", Text("Condition3"));
            Run("tap Play", "frames 1");
            Assert.Equal($"Challenge {today.Id}", Text("LevelText"));
            var star = Get<Star>();
            // Before the run starts, the star is expected at the challenge's own position.
            Assert.Equal(today.StarPosition, star.transform.position);
            Run("tap TapDetector", "frames 5");
            // Setting the PERFECT count and moving the star onto the player meet both conditions
            // without scripting a flight; two frames let the star be picked up.
            ThePlayer.MaxSmoothCount = today.SmoothCount;
            star.transform.position = ThePlayer.transform.position;
            Run("frames 2");
            Assert.True(today.IsStarOK);
            DropOnGoal();
            // 120 frames let the result screen show its texts.
            Run("frames 120");
            Assert.Equal($"Challenge {today.Id}\nCOMPLETE!", Text("ChallengeClearText"));
            // Getting all three stars sets Get3Stars and unlocks its skin.
            Assert.Equal(1, PlayerPrefs.GetInt("Get3Stars"));
            Assert.Equal("Get 3 stars in Daily Challenge", Text("UnlockText"));
            Run("tap RetryChallenge", "frames 3");
            Assert.Equal($"Challenge {today.Id}", Text("LevelText"));
            // After the retry, no Star object is expected in the scene.
            Assert.Null(Get<Star>());
        }

        [Fact]
        public void SkinWindow_ChoosesAnUnlockedSkinAndShowsTheConditionOfALockedOne()
        {
            Start("Main", () =>
            {
                PlayerPrefs.SetInt("MaxClearStageID", 2);
                PlayerPrefs.SetInt("TotalLoginDays", 1);
                PlayerPrefs.SetString("LastLoginDate", Yesterday);
            });
            Run("frames 20", "tap Use", "frames 2");
            // Counts only the visible buttons, one for each skin in the window.
            Assert.Equal(17, Engine.SceneObjects().Count(o => o.name == "SkinButton(Clone)" && Host.Driver.IsVisible(o)));
            // Skin 1 is expected to be open; choosing it changes the current index and the
            // player's sprite, which is read from the private playerSprite field by reflection.
            Run("tap SkinButton(Clone)#1");
            Assert.Equal(1, Skin.CurrentSkinIndex);
            Assert.Equal("Skin1", ((SpriteRenderer)Field(ThePlayer, "playerSprite")).sprite.name);
            // Skin 5 is locked, so the tap only shows its condition and the choice stays on 1.
            Run("tap SkinButton(Clone)#5");
            Assert.Equal("Play 30 Games", Text("UnlockCondition"));
            Assert.Equal(1, Skin.CurrentSkinIndex);
        }

        [Fact]
        public void Mute_SwitchesSoundEffectsAndTheIconAndIsKept()
        {
            Start();
            Run("tap Mute");
            // Muting sets the Kaze sound source's volume to zero.
            Assert.Equal(0, SoundManager.Instance.Kaze.volume);
            Assert.Equal("MuteOn", Find("Mute").GetComponent<Image>().sprite.name);
            // Reloading the scene checks that the mute state is kept across loads.
            Engine.LoadScene("Main");
            Assert.Equal("MuteOn", Find("Mute").GetComponent<Image>().sprite.name);
            Run("tap Mute");
            // Unmuting saves SE as 1.
            Assert.Equal(1, PlayerPrefs.GetFloat("SE"));
            Assert.Equal("MuteOff", Find("Mute").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void NoAds_BuyingFailsUnpaidAndOnceOwnedRemovesAds()
        {
            Start();
            // Start has reset InAppPurchasing.Paid to false, so the first Buy fails and the label
            // keeps REMOVE ADS.
            Run("tap NoAds", "tap Buy");
            Assert.Equal("REMOVE ADS", Text("BuyText"));
            Assert.False(Singletons.Instance.HasremoveadsProduct);
            // With Paid set, the next Buy goes through.
            InAppPurchasing.Paid = true;
            Run("tap Buy");
            Assert.Equal("Thank you!", Text("BuyText"));
            Assert.True(Advertising.IsAdRemoved());
            string reason = null;
            // The callbacks record the outcome; once ads are removed, the interstitial must not
            // report shown.
            AdManager.Instance.ShowInterstitial(onSuccess: () => reason = "shown", onFailure: e => reason = e);
            Assert.NotEqual("shown", reason);
        }

        [Fact]
        public void BackKey_OpensOneQuitDialogAtATimeAndYesQuits()
        {
            Start();
            // Two back presses in a row still build only one native dialog, counted by the
            // recorded .create() calls.
            Run("key escape", "key escape");
            Assert.Single(AndroidJavaObject.Calls, c => c.EndsWith(".create()"));
            // Answering no closes the dialog, so the next back press builds a second one.
            Run("dialog no", "key escape");
            Assert.Equal(2, AndroidJavaObject.Calls.Count(c => c.EndsWith(".create()")));
            // Yes asks the engine to quit within one frame.
            Run("dialog yes", "frames 1");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void RewardLoadingIcon_SpinsWhileNoRewardedVideoIsLoaded()
        {
            Play();
            Fall();
            // Two quick failures: the video started with the game is not loaded yet (5 s), so no Skip.
            Run("tap Retry", "frames 3");
            // Falling for 60 frames instead of 200 keeps the second failure inside the video's
            // loading time.
            Fall(60);
            var icon = Find("RewardLoadingIcon");
            Assert.False(Visible("Skip"));
            Assert.True(icon.GetComponent<Image>().enabled);
            // Two readings taken one frame apart differ while the icon spins.
            var angle = icon.transform.eulerAngles.z;
            Run("frames 1");
            Assert.NotEqual(angle, icon.transform.eulerAngles.z);
            // Counting Play's 20 frames, the two falls, the retry and the single frame, about 284
            // frames have passed; 20 more go beyond the 300-frame load, so the icon hides.
            Run("frames 20");
            Assert.False(icon.GetComponent<Image>().enabled);
        }
    }
}
