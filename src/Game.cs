/*
 * Runs one play session of the Main scene and decides what happens after it. Awake reads the game
 * type from GameDecider and builds the level, using fixed stage data or a random layout seeded by
 * the level number. It then rotates gravity and the camera, and either shows the title or starts
 * play. Player events (clear, game over, goal stop, star) drive handlers that save progress
 * through StageScoreManager and PlayerPrefs, switch canvas groups and show skin-unlock notices.
 * Moving to another state sets GameDecider.NextGame and reloads the Main scene, often after an ad.
 * Static fields carry the level, fail streak and unlocked skins across reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalreLia;
using TalreLia.Ads;
using TalreLia.StageSystem;
using TalreLia.User;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
    [SerializeField] Player player;
    [SerializeField] CanvasGroup titleCanvas;
    [SerializeField] CanvasGroup gameCanvas;
    [SerializeField] CanvasGroup notInGameCanvas;
    [SerializeField] CanvasGroup gameOverCanvas;
    [SerializeField] CanvasGroup gameClearCanvas;
    [SerializeField] CanvasGroup sceneLoadCanvas;
    [SerializeField] PlayerTracer playerTracer;
    [SerializeField] ObstacleMaker obstacleMaker;
    [SerializeField] Text currentLevelText;
    [SerializeField] Image currentLevelGauge;
    [SerializeField] Image newChallengeNoticeImage;
    [SerializeField] Text fromLevelText;
    [SerializeField] Text toLevelText;
    [SerializeField] Text skinCountText;
    [SerializeField] Text tipsText;
    [SerializeField] Button nextLevelButton;
    [SerializeField] Button retryButton;
    [SerializeField] Button skipLevelButton;
    [SerializeField] TapToStart tapToStart;
    [SerializeField] GameObject tapDetecter;
    [SerializeField] Text clearLevelText;

    /// <summary>
    /// One-based level number that survives scene reloads. Zero means no level is chosen yet, so
    /// SetCurrentLevel picks the one after the highest cleared.
    /// </summary>
    public static int CurrentLevel = 0;
    public static bool IsNewLogin = false;
    /// <summary>
    /// Skin indexes known to be unlocked, compared by CheckUnlock to find skins unlocked since the
    /// last snapshot.
    /// </summary>
    static List<int> prevUnlocked;
    
    ChallengeData challengeData;
    /// <summary>
    /// Normal-mode failures since the last clear, skip or return home. GameOver reads it before
    /// incrementing, so the skip button can first appear on the second failure in a row.
    /// </summary>
    static int ContinuousFailed;

    public bool IsSceneLoading { get; private set; }
    GameType CurrentGame { get { return GameDecider.CurrentGame; } }

    void Awake()
    {
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;

        // Gravity is reset on every load because SetCurrentLevel rotates the current
        // Physics2D.gravity in place. Without this reset, rotations would pile up across reloads.
        Physics2D.gravity = new Vector2(0, -9.81f);
        SingletonMonoBehaviour<MainThreadActionContainer>.CreateInstance();
        // Copies NextGame into CurrentGame. It must run before anything below reads CurrentGame.
        GameDecider.Drain();
        Crown.Init();
        
        UpdateSkin(Skin.CurrentSkinIndex);

        player.OnGameClear += GameClear;
        player.OnGameOver += GameOver;
        player.OnGoalStop += GoalStop;
        player.OnCatchStar += CatchStar;
        
        titleCanvas.Show();
        notInGameCanvas.Show();
        gameCanvas.Hide();
        gameOverCanvas.Hide();
        gameClearCanvas.Hide();
        sceneLoadCanvas.Hide();

        tapDetecter.SetActive(false);

        // Snapshot taken before play, so CheckUnlock reports only skins unlocked during this
        // session.
        prevUnlocked = GetUnlockedIndexes();

        if (CurrentGame == GameType.Challenge)
        {
            // challengeData must be set before SetCurrentLevel, which reads its StageId. The early
            // return skips the login-unlock notice and the skin counter.
            challengeData = DailyChallenge.TodayChallenge;
            challengeData.Refresh();
            challengeData.IsPlayed = true;
            fromLevelText.text = string.Empty;
            toLevelText.text = string.Empty;
            SetCurrentLevel();
            // In Challenge mode GamePreparation only shows the game canvas and does not start
            // play.
            GamePreparation();
            obstacleMaker.CreateStar(challengeData);
            return;
        }
        else
        {
            // Home mode leaves the title shown; Normal mode goes straight to preparation and
            // start.
            SetCurrentLevel();

            if(CurrentGame == GameType.Normal)
                GamePreparation();
        }

        // Shown once per new login, and only when the total login days land on a skin unlock day.
        if(IsNewLogin && Skin.IsUnlockDay(SettingsObject<UserDataManager>.Instance.GetTotalLoginDays()))
        {
            var i = Skin.GetUnlockSkinIndex(SettingsObject<UserDataManager>.Instance.GetTotalLoginDays());
            Singletons.Instance.ShowUnlockSkin(Skins[i], Skin.GetUnlockConditionMessage(i));
            IsNewLogin = false;
        }

        skinCountText.text = string.Format("{0}/{1}", GetUnlockedIndexes().Count, Skin.TotalCount);
    }


    public Sprite[] Skins;
    public Gradient[] SkinTrailGradients;
    /// <summary>
    /// index must be valid in both Skins and SkinTrailGradients.
    /// </summary>
    public void UpdateSkin(int index)
    {
        player.SetSkin(Skins[index]);
        player.SetTrail(SkinTrailGradients[index]);
    }
    #region Level

    /// <summary>
    /// Highest extra level cleared, counted from 1 for the first level after Stages.Data, and kept
    /// in PlayerPrefs.
    /// </summary>
    public static int MaxExtraClearedLevel
    {
        get { return PlayerPrefs.GetInt("ExtraClearedLevel", 0); }
        set { PlayerPrefs.SetInt("ExtraClearedLevel", value); }
    }

    void SetMaxClearedLevel()
    {
        // Example: with 100 stages all cleared and MaxExtraClearedLevel 5, CurrentLevel becomes
        // 106, which is shown as Extra 6. Otherwise it is the stage after MaxClearStageID.
        if (Stages.IsAllCleared)
            CurrentLevel = MaxExtraClearedLevel + Stages.Data.Length + 1;
        else
            CurrentLevel = StageScoreManager.Default.MaxClearStageID + 1;
    }
    [SerializeField] Player playerPrefab;
    void SetCurrentLevel()
    {
        int totalStage = Stages.Data.Length;

        if (CurrentGame == GameType.Challenge)
            CurrentLevel = challengeData.StageId;
        else if (CurrentLevel == 0)
            SetMaxClearedLevel();

        // Seeding with the level gives an extra stage the same random layout every time it is
        // played.
        UnityEngine.Random.InitState(CurrentLevel);

        StageData stageData;
        if (Stages.IsExtraStage(CurrentLevel))
        {
            stageData = CreateRandomStage(CurrentLevel);
        }
        else
        {
            // Levels are one-based and Stages.Data is zero-based.
            stageData = Stages.Data[CurrentLevel - 1];
        }

        Quaternion rot = Quaternion.Euler(0, 0, stageData.RotationZ);
        // Rotates the gravity that is already set, which relies on Awake having reset it.
        Physics2D.gravity = rot * Physics2D.gravity;
        Camera.main.transform.rotation = rot;

        obstacleMaker.GenerateObstacles(stageData, player.transform.position);

        if (CurrentGame == GameType.Challenge)
        {
            tapToStart.SetChallenge(challengeData);
        }
        else
        {
            if (Stages.IsExtraStage(CurrentLevel))
                currentLevelText.text = string.Format("Extra {0}", CurrentLevel - totalStage);
            else
                currentLevelText.text = CurrentLevel.ToString();
            // Fraction of main stages cleared, for example 30 of 100 gives 0.3. The float cast
            // keeps integer division from truncating it to 0.
            currentLevelGauge.fillAmount = (float)StageScoreManager.Default.MaxClearStageID / totalStage;


            fromLevelText.text = CurrentLevel.ToString();
            toLevelText.text = (CurrentLevel + 1).ToString();
            tipsText.text = stageData.Tips;
            // The notice shows only once the tutorial is done and today's challenge has not been
            // played.
            newChallengeNoticeImage.enabled = IsTutorialCompleted && !DailyChallenge.TodayChallenge.IsPlayed;
            tapToStart.SetLevel(CurrentLevel);
        }
    }

    StageData CreateRandomStage(int currentLevel)
    {
        // Integer Range excludes its maximum, so barCount is even, from 16 to 26.
        int barCount = UnityEngine.Random.Range(8, 14) * 2;
        float intervalX = UnityEngine.Random.Range(-1.3f, 1.5f);
        float randomRangeX = UnityEngine.Random.Range(0, 0.5f);
        float randomRangeY = UnityEngine.Random.Range(0, 1.5f);
        float rotationZ = UnityEngine.Random.Range(-1.5f, 1.5f);

        // Applied after all random draws, so the other values for level 152 stay the same.
        if (currentLevel == 152) randomRangeX = 0.1f;

        return new StageData(currentLevel, barCount, intervalX, randomRangeX, randomRangeY, 0, rotationZ, string.Empty);
    }
    #endregion
    
    #region State

    bool IsTutorialCompleted { get { return PlayerPrefs.GetInt("TutorialCompleted", 0) == 1; } }

    /// <summary>
    /// On level 1, before the tutorial is completed, the tutorial is shown instead of starting
    /// play. Challenge mode waits for a later GameStart call.
    /// </summary>
    public void GamePreparation()
    {
        titleCanvas.Hide();
        gameCanvas.Show();
        tapDetecter.SetActive(true);

        Singletons.Instance.HideUnlockSkin();

        if(CurrentLevel == 1 && !IsTutorialCompleted)
        {
            Singletons.Instance.ShowTutorial();
        }
        else if(CurrentGame == GameType.Normal)
        {
            GameStart();
        }
    }

    public void GameStart()
    {
        // Time.frameCount counts frames since the app started, so calls are ignored only during
        // the app's first 15 frames.
        if (Time.frameCount < 15)
            return;

        player.GameStart();
        playerTracer.GameStart();
        notInGameCanvas.Hide();
        tapDetecter.SetActive(false);

        Singletons.Instance.HideUnlockSkin();

        // Challenge runs do not award the Excellent result; normal runs set up tracking for the
        // current level.
        if (CurrentGame == GameType.Challenge)
            ExcellentResult.Instance.NoExcellent();
        else
            ExcellentResult.Instance.Init(CurrentLevel);
    }
    #endregion
    
    #region State -> sceneLoad -> State 
    /// <summary>
    /// Ads are skipped once the remove-ads product is owned.
    /// </summary>
    bool ShouldShowInterstitial { get { return !Singletons.Instance.HasremoveadsProduct; } }

    /// <summary>
    /// Shows the loading canvas, waits one frame, then reloads into Challenge mode whether the
    /// interstitial succeeds or fails.
    /// </summary>
    public void RetryChallenge()
    {
        sceneLoadCanvas.Show();

        LerpUtil.Delay1FrameStart(this, () =>
        {
            if (ShouldShowInterstitial)
            {
                AdManager.Instance.ShowInterstitial(
              onSuccess: OnStartChallenge,
              onFailure: e => OnStartChallenge());
            }
            else
            {
                OnStartChallenge();
            }
        });
    }

    void ReloadScene()
    {
        IsSceneLoading = true;
        SceneManager.LoadScene("Main");
    }

    void OnStartChallenge()
    {
        GameDecider.NextGame = GameType.Challenge;
        ReloadScene();
    }

    void CatchStar()
    {
        challengeData.IsStarOK = true;
    }
    #endregion

    void GameOver()
    {
        // Tells the goal to turn its supports off and ignore later collisions.
        Singletons.Instance.Goal.Failed();

        if (CurrentGame == GameType.Challenge)
        {
            ChallengeGameOver();
            return;
        }

        playerTracer.GameOver();

        notInGameCanvas.Show();
        gameOverCanvas.Show();

        skipLevelButton.gameObject.SetActive(false);

        // Extra stages are not recorded in StageScoreManager, only main stages.
        if (!Stages.IsExtraStage(CurrentLevel))
        {
            StageScoreManager.Default.StartStage(CurrentLevel);
            StageScoreManager.Default.Fail(CurrentLevel);
        }

        CheckUnlock();

        // Skipping is offered only when a rewarded video is ready, the level has not been cleared
        // before, and at least one earlier failure came in a row.
        if (AdManager.Instance.IsRewardBasedVideoLoaded() && StageScoreManager.Default.MaxClearStageID < CurrentLevel && ContinuousFailed >= 1)
        {
            skipLevelButton.gameObject.SetActive(true);
        }

        ContinuousFailed++;
    }
    void ChallengeGameClear()
    {
        playerTracer.GameOver();

        // The time goal needs a strictly shorter time than ClearSecond, while the smooth goal
        // accepts an equal count.
        if (player.ClearSeconds < challengeData.ClearSecond)
            challengeData.IsSecondOK = true;

        if (player.MaxSmoothCount >= challengeData.SmoothCount)
            challengeData.IsSmoothOK = true;

        notInGameCanvas.Show();
        gameCanvas.Hide();

        Singletons.Instance.ShowChallengeResult(true, challengeData, OnDailyUnlock, RetryChallenge, player.ClearSeconds);
    }

    void ChallengeGameOver()
    {
        playerTracer.GameOver();

        notInGameCanvas.Show();
        gameCanvas.Hide();

        // The smooth goal can still be earned on a failed run; the time goal cannot.
        if (player.MaxSmoothCount >= challengeData.SmoothCount)
            challengeData.IsSmoothOK = true;

        Singletons.Instance.ShowChallengeResult(false, challengeData, OnDailyUnlock, RetryChallenge);
    }

    void OnDailyUnlock()
    {
        Singletons.Instance.ShowUnlockSkin(Skins[12], Skin.GetUnlockConditionMessage(12));
    }

    /// <summary>
    /// Shows at most one newly unlocked skin per call and adds it to prevUnlocked, so any others
    /// appear on later calls.
    /// </summary>
    internal void CheckUnlock()
    {
        var unlocked = GetUnlockedIndexes();

        if (unlocked.Count > prevUnlocked.Count)
        {
            var diff = unlocked.Except(prevUnlocked);

            if(diff.Any())
            {
                var i = diff.First();
                Singletons.Instance.ShowUnlockSkin(Skins[i], Skin.GetUnlockConditionMessage(i));
                prevUnlocked.Add(i);
            }
        }
    }

    /// <summary>
    /// Returns indexes in ascending order, checking every entry of Skins.
    /// </summary>
    List<int> GetUnlockedIndexes()
    {
        var l = new List<int>();
        for (int i = 0; i < Skins.Length; i++)
        {
            if (Skin.IsUnlocked(i))
                l.Add(i);
        }

        return l;
    }

    void GameClear()
    {
        // Gravity is put back upright before the clear sequence; the camera is eased back to
        // match.
        Physics2D.gravity = new Vector2(0, -9.81f);
        StartCoroutine(AdjustCamera());
        playerTracer.GameClear();
        obstacleMaker.GameClear();
        gameCanvas.Hide();
        notInGameCanvas.Show();

        SoundManager.Instance.GameClear.Play();

        if (CurrentGame == GameType.Challenge)
        {
            ChallengeGameClear();
            return;
        }

        if (Stages.IsExtraStage(CurrentLevel))
        {
            int extraLevel = CurrentLevel - Stages.Data.Length;
            clearLevelText.text = string.Format("Extra {0}\nCLEARED!", extraLevel);
            // Mathf.Max keeps the record when a lower extra level is replayed.
            MaxExtraClearedLevel = Mathf.Max(extraLevel, MaxExtraClearedLevel);
        }
        else
        {
            // A crowned level records a score of 1, otherwise 0.
            int scorePoint = (Crown.IsCrowned(CurrentLevel)) ? 1 : 0;

            clearLevelText.text = string.Format("Level {0}\nCLEARED!", CurrentLevel);
            StageScoreManager.Default.StartStage(CurrentLevel);
            StageScoreManager.Default.Success(CurrentLevel, scorePoint);
        }

        gameClearCanvas.Show();
        CheckUnlock();
        ContinuousFailed = 0;
    }

    IEnumerator AdjustCamera()
    {
        Quaternion fromRot = Camera.main.transform.rotation;
        Quaternion toRot = Quaternion.identity;
        Transform cam = Camera.main.transform;

        // Returns at once when the camera z angle is already within 0.01 degrees of zero.
        // Otherwise LerpUtil.Lerp drives the blend factor toward identity.
        if(Mathf.Abs(fromRot.eulerAngles.z - toRot.eulerAngles.z) < 0.01f)
            yield break;
        
        yield return LerpUtil.Lerp(1, t => 
            cam.rotation = Quaternion.Lerp(fromRot, toRot, t));
    }
    
    /// <summary>
    /// Spawns six copies alternating sides. The targets are x −2, +2, −3, +3, −4, +4 from the
    /// player, each starting 7 units further out and 6.56 below. Right-side copies are turned 180°
    /// about Y. Skins needs at least six entries.
    /// </summary>
    void GoalStop()
    {
        // クリアしたので周囲にプレイヤー生成
        for(int i = 0; i < 6; i++)
        {
            Vector3 from = player.transform.position;
            Vector3 to = player.transform.position;
            Quaternion rot = Quaternion.identity;
            if (i % 2 != 0)
            {
                to.x += (i / 2) * 1f + 2f;
                from.x = to.x + 7f;
                rot = Quaternion.Euler(0, 180, 0);
            }
            else
            {
                to.x -= (i / 2) * 1f + 2f;
                from.x = to.x - 7f; 
            }
            to.y -= 6.56f;
            from.y = to.y;

            var pl = Instantiate(playerPrefab, from, rot);
            pl.SetSkin(Skins[i]);
            StartCoroutine(MoveAndJump(pl, to));
        }

        // プレイヤー跳ねさせる
        StartCoroutine(PlayerJump());
    }

    IEnumerator PlayerJump()
    {
        // The main player jumps after one second plus one frame.
        yield return new WaitForSeconds(1);
        yield return null;

        yield return player.GoalJump();
    }
    
    /// <summary>
    /// Slides the copy to its target, then it jumps on even levels or shows a flag on odd levels.
    /// </summary>
    IEnumerator MoveAndJump(Player pl, Vector3 to)
    {
        Vector3 from = pl.transform.position;

        yield return LerpUtil.Lerp(1f, t =>
        {
            pl.transform.position = Vector3.Lerp(from, to, t);
        });

        yield return null;

        if (CurrentLevel % 2 == 0)
        {
            yield return pl.GoalJump();
        }
        else
        {
            yield return pl.GoalFlag();
        }
    }

    #region State -> State

    /// <summary>
    /// Reloads straight into Normal mode at the same CurrentLevel.
    /// </summary>
    public void Retry()
    {
        DisableButtons();
        GameDecider.NextGame = GameType.Normal;
        ReloadScene();
    }

    /// <summary>
    /// The interstitial is tried only from level 3 up, and a retry follows on success or failure.
    /// </summary>
    public void RetryWithInterstitial30Per()
    {
        DisableButtons();
        sceneLoadCanvas.Show();

        LerpUtil.Delay1FrameStart(this, () => 
        {
            if (CurrentLevel >= 3 && ShouldShowInterstitial)
            {
                AdManager.Instance.ShowInterstitial(
                   onSuccess: Retry,
                   onFailure: e => Retry());
            }
            else
            {
                Retry();
            }
        });
    }

    public void GoToNextLevel()
    {
        // Incremented before GoToHome, so the reloaded scene prepares the next level.
        CurrentLevel++;
        GoToHome();
    }
    #endregion

    #region Free Crown, Stage

    /// <summary>
    /// Blocks repeat taps while a scene load or ad is pending.
    /// </summary>
    void DisableButtons()
    {
        skipLevelButton.interactable = false;
        retryButton.interactable = false;
        nextLevelButton.interactable = false;
    }
    #endregion

    #region SkipLevel
    /// <summary>
    /// Does nothing without a loaded rewarded video; the crown is granted only on success.
    /// </summary>
    public void CollectCrown()
    {
        if(!AdManager.Instance.IsRewardBasedVideoLoaded())
        {
            return;
        }

        Singletons.Instance.HideCollectCrownCanvas();
        AdManager.Instance.ShowRewardBasedVideo(
            onSuccess: r => ExcellentResult.Instance.ForceGetCrown(),
            onFailure: e => { });
    }
    public void SkipCollect()
    {
        Singletons.Instance.HideCollectCrownCanvas();
    }

    public void SkipLevel()
    {
        if (!AdManager.Instance.IsRewardBasedVideoLoaded())
        {
            return;
        }

        skipLevelButton.interactable = false;
        sceneLoadCanvas.Show();
        IsSceneLoading = true;

        // CanvasGroupの影響を受けずにAdmobコールバック受けるため、とりあえず１フレーム待つ。
        LerpUtil.Delay1FrameStart(this, () =>
        {
            AdManager.Instance.ShowRewardBasedVideo(
            onSuccess: s =>
            {
                // Marks the level cleared in the matching counter, then advances to the next level
                // through home.
                if (Stages.IsExtraStage(CurrentLevel))
                {
                    MaxExtraClearedLevel++;
                }
                else
                {
                    StageScoreManager.Default.MaxClearStageID++;
                }
                CurrentLevel++;
                _GotoHome();
            },
            onFailure: e => sceneLoadCanvas.Hide());
            // Reset as soon as the video is requested, whatever the result.
            ContinuousFailed = 0;
        });
    }
    #endregion

    public void GoToHome()
    {
        DisableButtons();
        sceneLoadCanvas.Show();
        IsSceneLoading = true;

        // CanvasGroupの影響を受けずにAdmobコールバック受けるため、とりあえず１フレーム待つ。
        LerpUtil.Delay1FrameStart(this, () =>
        {
            // Interstitials start at level 4, one level later than in RetryWithInterstitial30Per.
            if (CurrentLevel >= 4 && ShouldShowInterstitial)
            {
                AdManager.Instance.ShowInterstitial(
                    onSuccess: _GotoHome,
                    onFailure: e => _GotoHome());
            }
            else
            {
                _GotoHome();
            }
        });
    }
    void _GotoHome()
    {
        GameDecider.NextGame = GameType.Home;
        ContinuousFailed = 0;

        DisableButtons();
        // In Challenge mode CurrentLevel holds the challenge's StageId, so it is recomputed as the
        // normal next level before reloading.
        if (CurrentGame == GameType.Challenge)
            SetMaxClearedLevel();

        ReloadScene();
    }
}
