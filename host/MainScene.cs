using System.Linq;
using NorneLor;
using TalreLia.User.UI;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The scene Main, built in code: every object that the scripts' serialized fields name, wired as
    /// the scripts expect. Prefabs sit under an inactive root; the art is blank placeholders.
    /// </summary>
    public static class MainScene
    {
        public static readonly Vector3 PlayerStart = new Vector3(-3, -1);

        static bool billingJoined;

        public static void Build()
        {
            // The billing SDK's completion reaches the no-ads dialog that is showing, as its buy button's event would.
            if (!billingJoined)
            {
                EasyMobile.InAppPurchasing.PurchaseCompleted += p => Object.FindObjectOfType<NoAdsDialog>()?.OnPurchaseComplete(p);
                billingJoined = true;
            }
            var skins = Enumerable.Range(0, Skin.TotalCount).Select(i => Blank("Skin" + i)).ToArray();
            var prefabs = Obj("Prefabs");
            prefabs.SetActive(false);
            var pt = prefabs.transform;

            var background = Obj("Background").Add<BackgroundTracer>();
            var camera = Obj("Main Camera", null, 0, 0);
            camera.transform.localPosition = new Vector3(0, 0, -10);
            camera.Add<Camera>();
            var playerTracer = camera.Add<PlayerTracer>();

            var sound = Obj("SoundManager").Add<SoundManager>();
            foreach (var source in new[] { "Kaze", "Release", "Success", "GameClear", "GetStar" })
                sound.Set(source, Obj(source, sound.transform).Add<AudioSource>());

            var canvas = Obj("Canvas").Add<Canvas>();
            var ct = canvas.transform;
            var singletons = Obj("Singletons").Add<Singletons>();
            var excellent = Obj("ExcellentResult").Add<ExcellentResult>();
            var excellentCanvas = Group("ExcellentCanvas", ct);
            Label("ExcellentText", excellentCanvas.transform, "EXCELLENT");
            Obj("AndroidBackButton").Add<AndroidBackButton>();

            // The stage: ground, start point, bars, goal.
            var ground = Obj("Ground", null, 0, -8);
            ground.Add<Rigidbody2D>().isKinematic = true;
            ground.Box(60, 2);
            var groundSprite = ground.Add<SpriteRenderer>();
            var startPoint = Obj("StartPoint", null, PlayerStart.x, PlayerStart.y - 1);
            startPoint.Box(2, 1);
            var colors = Obj("ColorCoordinator").Add<ColorCoordinator>()
                .Set("backgroundColors", new[] { new Color(0.55f, 0.8f, 0.95f), new Color(0.95f, 0.8f, 0.6f), new Color(0.7f, 0.9f, 0.7f) })
                .Set("ground", groundSprite);
            var obstacleMaker = Obj("ObstacleMaker").Add<ObstacleMaker>();

            var scoreEffect = Obj("ScoreEffect").Add<ScoreEffect>();
            var player = MakePlayer(null, obstacleMaker, scoreEffect);
            player.transform.position = PlayerStart;
            var playerPrefab = MakePlayer(pt, obstacleMaker, scoreEffect);

            obstacleMaker
                .Set("colors", new[] { new Color(0.3f, 0.3f, 0.35f), new Color(0.45f, 0.25f, 0.2f) })
                .Set("obstaclePrefab", MakeObstacle(pt))
                .Set("goalPrefab", MakeGoal(pt))
                .Set("anotherGoalPrefab", MakeAnotherGoal(pt))
                .Set("ground", ground)
                .Set("colorCoordinator", colors)
                .Set("starPrefab", MakeStar(pt));
            background.Set("player", player);

            // The screens.
            var title = Group("Title", ct);
            var notInGame = Group("NotInGame", ct);
            var game = Group("InGame", ct);
            var gameOver = Group("GameOver", ct);
            var gameClear = Group("GameClear", ct);
            var sceneLoad = Group("SceneLoad", ct);
            Label("LoadingText", sceneLoad.transform, "Loading...");

            var tapToStart = Obj("TapToStart", notInGame.transform).Add<TapToStart>()
                .Set("text", Label("TapToStartText", notInGame.transform, "TAP TO START"))
                .Set("levelText", Label("LevelText", notInGame.transform));
            var fromLevel = Label("FromLevelText", notInGame.transform);
            var toLevel = Label("ToLevelText", notInGame.transform);
            var tips = Label("TipsText", notInGame.transform);

            var levelGauge = Picture("LevelGauge", title.transform);
            var currentLevel = Label("CurrentLevelText", title.transform);
            var skinCount = Label("SkinCountText", title.transform);
            var notice = Picture("NewChallengeNotice", title.transform);
            var settings = Obj("Settings", title.transform).Add<Settings>();
            var mute = Press("Mute", title.transform, settings.Mute);
            settings.Set("mute", mute.image).Set("muteOn", Blank("MuteOn")).Set("muteOff", Blank("MuteOff"));

            var progress = Picture("ProgressGauge", game.transform);
            scoreEffect.Set("totalScore", Label("ScoreText", game.transform)).Set("smoothText", Label("PerfectText", game.transform));
            var tapDetector = Obj("TapDetector", ct);

            var retry = Press("Retry", gameOver.transform, null, "RETRY");
            var skip = Press("Skip", gameOver.transform, null, "SKIP LEVEL");
            var loadingIcon = Obj("RewardLoadingIcon", gameOver.transform);
            loadingIcon.Add<RewardLoadingIcon>().Set("image", loadingIcon.Add<Image>());
            var clearText = Label("ClearLevelText", gameClear.transform);
            var next = Press("Next", gameClear.transform, null, "NEXT");

            var gm = Obj("Game").Add<Game>();
            gm.Skins = skins;
            gm.SkinTrailGradients = skins.Select(s => new Gradient()).ToArray();
            gm.Set("player", player).Set("titleCanvas", title).Set("gameCanvas", game).Set("notInGameCanvas", notInGame)
                .Set("gameOverCanvas", gameOver).Set("gameClearCanvas", gameClear).Set("sceneLoadCanvas", sceneLoad)
                .Set("playerTracer", playerTracer).Set("obstacleMaker", obstacleMaker).Set("currentLevelText", currentLevel)
                .Set("currentLevelGauge", levelGauge).Set("newChallengeNoticeImage", notice).Set("fromLevelText", fromLevel)
                .Set("toLevelText", toLevel).Set("skinCountText", skinCount).Set("tipsText", tips).Set("nextLevelButton", next)
                .Set("retryButton", retry).Set("skipLevelButton", skip).Set("tapToStart", tapToStart)
                .Set("tapDetecter", tapDetector).Set("clearLevelText", clearText).Set("playerPrefab", playerPrefab);
            Press("TapToStartArea", title.transform, gm.GamePreparation);
            tapDetector.Add<Image>();
            tapDetector.Add<Button>().onClick.AddListener(gm.GameStart);
            retry.onClick.AddListener(gm.RetryWithInterstitial30Per);
            skip.onClick.AddListener(gm.SkipLevel);
            next.onClick.AddListener(gm.GoToNextLevel);
            Press("Levels", title.transform, singletons.ShowLevels, "LEVELS");
            Press("Skins", title.transform, singletons.ShowSkinWindow, "SKINS");
            Press("Challenge", title.transform, singletons.ShowDailyChallenge, "CHALLENGE");
            Press("NoAds", title.transform, singletons.ShowNoAds, "NO ADS");

            playerTracer.Set("player", player).Set("startPoint", startPoint.transform).Set("progressGauge", progress)
                .Set("backgroundTracer", background).Set("ground", ground.GetComponent<Rigidbody2D>());
            excellent.Set("player", player).Set("excellentCanvas", excellentCanvas);

            var collect = Group("CollectCrown", pt);
            Label("CollectCrownText", collect.transform, "Get the crown by watching a video?");
            Press("Collect", collect.transform, gm.CollectCrown, "COLLECT");
            Press("SkipCollect", collect.transform, gm.SkipCollect, "NO, THANKS");

            singletons.gameManager = gm;
            singletons.Set("canvas", canvas).Set("tutorialCanvasPrefab", MakeTutorial(pt))
                .Set("dailyChallengePrefab", MakeDailyChallenge(pt)).Set("noAdsDialogPrefab", MakeNoAds(pt))
                .Set("challengeBoardPrefab", MakeBoard(pt)).Set("challengeResultPrefab", MakeResult(pt, gm))
                .Set("skinWindowPrefab", MakeSkinWindow(pt)).Set("unlockDialogPrefab", MakeUnlockDialog(pt))
                .Set("collectCrownCanvasPrefab", collect);
        }

        static Player MakePlayer(Transform parent, ObstacleMaker maker, ScoreEffect score)
        {
            var go = Obj("Player", parent);
            go.Add<Rigidbody2D>();
            go.Add<DistanceJoint2D>();
            go.Add<LineRenderer>();
            go.Box(0.8f, 0.8f);
            return go.Add<Player>().Set("obstacleMaker", maker).Set("scoreEffect", score)
                .Set("trailRenderer", go.Add<TrailRenderer>())
                .Set("playerSprite", Obj("PlayerSprite", go.transform).Add<SpriteRenderer>())
                .Set("flagSprite", Obj("Flag", go.transform).Add<SpriteRenderer>());
        }

        static Obstacle MakeObstacle(Transform parent)
        {
            var go = Obj("Obstacle", parent);
            go.Box(0.5f, 0.5f);
            var catchPoint = Obj("CatchPoint", go.transform).Add<Rigidbody2D>();
            catchPoint.isKinematic = true;
            var obstacle = go.Add<Obstacle>().Set("sprite", go.Add<SpriteRenderer>());
            obstacle.CatchPoint = catchPoint;
            return obstacle;
        }

        static GameObject MakeGoal(Transform parent)
        {
            var go = Obj("Goal", parent);
            go.Add<Rigidbody2D>().isKinematic = true;
            go.Box(3, 1);
            go.Add<SpriteRenderer>();
            Obj("Bar", go.transform).Add<SpriteRenderer>();
            Obj("Rect", go.transform).Add<SpriteRenderer>();
            var left = Obj("SupportLeft", go.transform, -1.6f, 1).Box(0.2f, 2);
            var right = Obj("SupportRight", go.transform, 1.6f, 1).Box(0.2f, 2);
            go.Add<Goal>().Set("support1", left).Set("support2", right);
            return go;
        }

        static AnotherGoal MakeAnotherGoal(Transform parent)
        {
            var go = Obj("AnotherGoal", parent);
            go.Box(2, 1);
            go.Add<SpriteRenderer>();
            return go.Add<AnotherGoal>();
        }

        static Star MakeStar(Transform parent)
        {
            var go = Obj("Star", parent);
            go.Box(1.2f, 1.2f, true);
            go.Add<SpriteRenderer>();
            return go.Add<Star>();
        }

        static Tutorial MakeTutorial(Transform parent)
        {
            var group = Group("Tutorial", parent, 0);
            var tutorial = group.gameObject.Add<Tutorial>().Set("canvasGroup", group);
            Label("TutorialText", group.transform, "Hold to catch the bar, release to fly!");
            Press("OK", group.transform, tutorial.Complete, "OK");
            return tutorial;
        }

        static DailyChallenge MakeDailyChallenge(Transform parent)
        {
            var group = Group("DailyChallenge", parent);
            var t = group.transform;
            var daily = group.gameObject.Add<DailyChallenge>().Set("canvasGroup", group)
                .Set("titleText", Label("ChallengeTitle", t)).Set("condition1", Label("Condition1", t))
                .Set("condition2", Label("Condition2", t)).Set("condition3", Label("Condition3", t));
            Press("Play", t, daily.Play, "PLAY");
            Press("Close", t, daily.Close, "CLOSE");
            return daily;
        }

        static NoAdsDialog MakeNoAds(Transform parent)
        {
            var group = Group("NoAdsDialog", parent);
            var dialog = group.gameObject.Add<NoAdsDialog>().Set("canvasGroup", group);
            var buy = Press("Buy", group.transform, () => EasyMobile.InAppPurchasing.Purchase(Singletons.removeadsProductId));
            dialog.Set("purchaseButtonText", Label("BuyText", buy.transform, "REMOVE ADS"));
            Press("Close", group.transform, dialog.Hide, "CLOSE");
            return dialog;
        }

        static ChallengeBoard MakeBoard(Transform parent)
        {
            var box = Obj("ChallengeBox", parent);
            var button = box.Add<Button>();
            box.Add<Image>();
            var boxScript = box.Add<ChallengeBox>().Set("numberText", Label("Number", box.transform))
                .Set("button", button).Set("crownImage", Picture("Crown", box.transform));

            var group = Group("ChallengeBoard", parent);
            var scroll = Obj("Scroll", group.transform).Add<ScrollRect>();
            var contents = Obj("Contents", scroll.transform).Add<RectTransform>();
            scroll.content = contents;
            var board = group.gameObject.Add<ChallengeBoard>().Set("canvasGroup", group).Set("contents", contents)
                .Set("boxPrefab", boxScript).Set("scrollRect", scroll).Set("crownCountText", Label("CrownCountText", group.transform));
            Press("Close", group.transform, board.Hide, "CLOSE");
            return board;
        }

        static ChallengeResult MakeResult(Transform parent, Game game)
        {
            var root = Obj("ChallengeResult", parent);
            var group = Group("ResultCanvas", root.transform);
            var t = group.transform;
            var result = root.Add<ChallengeResult>().Set("resultCanvas", group)
                .Set("star1", Picture("Star1", t)).Set("star2", Picture("Star2", t)).Set("star3", Picture("Star3", t))
                .Set("condition1", Label("Condition1", t)).Set("condition2", Label("Condition2", t)).Set("condition3", Label("Condition3", t))
                .Set("clearText", Label("ChallengeClearText", t)).Set("secText", Label("SecText", t));
            result.Set("retryChallengeButton", Press("RetryChallenge", t, result.RetryChallenge, "RETRY"));
            Press("Home", t, game.GoToHome, "HOME");
            return result;
        }

        static SkinWindow MakeSkinWindow(Transform parent)
        {
            var button = Obj("SkinButton", parent);
            var b = button.Add<Button>();
            button.Add<Image>();
            var gaugeFrame = Obj("GaugeFrame", button.transform);
            var skinButton = button.Add<SkinButton>().Set("button", b).Set("skinImage", Picture("SkinImage", button.transform))
                .Set("lockImage", Picture("Lock", button.transform)).Set("progressGauge", Picture("ProgressGauge", gaugeFrame.transform))
                .Set("wakuImage", Picture("Frame", button.transform));

            var group = Group("SkinWindow", parent);
            var window = group.gameObject.Add<SkinWindow>().Set("buttonPrefab", skinButton)
                .Set("content", Obj("Content", group.transform).transform).Set("unlockCondition", Label("UnlockCondition", group.transform));
            Press("Close", group.transform, window.CloseSkinWindow, "CLOSE");
            return window;
        }

        static UnlockDialog MakeUnlockDialog(Transform parent)
        {
            var group = Group("UnlockDialog", parent, 0);
            var t = group.transform;
            var dialog = group.gameObject.Add<UnlockDialog>().Set("skinImage", Picture("UnlockSkin", t))
                .Set("backLightImage", Picture("BackLight", t)).Set("unlockText", Label("UnlockText", t));
            Label("NewSkinText", t, "NEW SKIN!");
            Press("OK", t, dialog.OnOk, "OK");
            Press("Use", t, dialog.OnUse, "USE");
            return dialog;
        }
    }
}
