/*
 * Scene-wide access point, set in Awake, which also initializes the mobile runtime when that has
 * not happened yet. Dialog prefabs are instantiated under the canvas on first request and reused
 * after that, except the tutorial, which is created anew each time. The unlock dialog and crown
 * canvas are coordinated: showing the crown canvas hides an open unlock dialog and remembers it,
 * and hiding the crown canvas shows it again.
 */
using EasyMobile;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Singletons : MonoBehaviour
{
    public static Singletons Instance { get; private set; }

    [SerializeField] Canvas canvas;
    [SerializeField] Tutorial tutorialCanvasPrefab;

    [SerializeField] DailyChallenge dailyChallengePrefab;
    [SerializeField] NoAdsDialog noAdsDialogPrefab;
    [SerializeField] ChallengeBoard challengeBoardPrefab;
    [SerializeField] ChallengeResult challengeResultPrefab;
    [SerializeField] SkinWindow skinWindowPrefab;
    [SerializeField] UnlockDialog unlockDialogPrefab;
    [SerializeField] CanvasGroup collectCrownCanvasPrefab;

    public Game gameManager;
    public bool IsSceneLoading { get { return gameManager.IsSceneLoading; } }

    private DailyChallenge dailyChallenge;
    private NoAdsDialog noAdsDialog;
    private ChallengeBoard challengeBoard;
    private ChallengeResult challengeResult;
    private SkinWindow skinWindow;
    private UnlockDialog unlockDialog;
    private CanvasGroup collectCrownCanvas;

    public Goal Goal;

    public const string removeadsProductId = "com.torvetro.swing.sling.removeads";

    void Awake()
    {
        // The last instance to wake becomes Instance; others reach the Goal and game manager
        // through it.
        Instance = this;

        if (!RuntimeManager.IsInitialized())
        {
            RuntimeManager.Init();
        }
    }

    public void ShowTutorial()
    {
        Tutorial tutorial = Instantiate(tutorialCanvasPrefab, canvas.transform);
        tutorial.Show();
    }

    public void ShowDailyChallenge()
    {
        // Unity's null check is also true for a destroyed object, so a destroyed dialog is
        // recreated here.
        if (!dailyChallenge)
        {
            dailyChallenge = Instantiate(dailyChallengePrefab, canvas.transform);
        }

        dailyChallenge.Show();
    }

    public void ShowNoAds()
    {
        if (!noAdsDialog)
        {
            noAdsDialog = Instantiate(noAdsDialogPrefab, canvas.transform);
        }

        noAdsDialog.Show();
    }

    public void ShowLevels()
    {
        if (!challengeBoard)
        {
            challengeBoard = Instantiate(challengeBoardPrefab, canvas.transform);
        }

        challengeBoard.Show();
    }

    public void ShowSkinWindow()
    {
        if (!skinWindow)
        {
            skinWindow = Instantiate(skinWindowPrefab, canvas.transform);
            // The game manager is assigned only when the window is first created.
            skinWindow.GameManager = gameManager;
        }

        skinWindow.Show();
    }

    public void ShowUnlockSkin(Sprite skinSprite, string unlockCondition)
    {
        if (!unlockDialog)
        {
            unlockDialog = Instantiate(unlockDialogPrefab, canvas.transform);
        }

        // Requests made while the dialog is already open are ignored, so the shown skin is not
        // replaced.
        if (unlockDialog.IsShowing)
        {
            return;
        }

        unlockDialog.Show(skinSprite, unlockCondition);
    }

    public void HideUnlockSkin()
    {
        if (!unlockDialog)
        {
            return;
        }

        unlockDialog.Hide();
    }

    public void CheckUnlock()
    {
        gameManager.CheckUnlock();
    }

    public void ShowChallengeResult(bool isSuccess, ChallengeData challengeData, Action onDailyUnlock, Action onRetryChallenge, float sec=0)
    {
        if (!challengeResult)
        {
            challengeResult = Instantiate(challengeResultPrefab, canvas.transform);
            // Handlers are attached only on first creation; callbacks passed on later calls are
            // not subscribed.
            challengeResult.OnDailyUnlock += onDailyUnlock;
            challengeResult.OnRetryChallenge += onRetryChallenge;
            // As first sibling it draws behind the other canvas children.
            challengeResult.transform.SetAsFirstSibling();
        }

        if (isSuccess)
        {
            challengeResult.Success(challengeData, sec);
        }
        else
        {
            challengeResult.Fail(challengeData);
        }
    }

    /// <summary>
    /// Set when the crown canvas hid the unlock dialog, so HideCollectCrownCanvas knows to bring it
    /// back.
    /// </summary>
    bool unlockHided = false;

    public void ShowCollectCrownCanvas()
    {
        // Nothing is shown during a scene load or on level 1.
        if (IsSceneLoading || Game.CurrentLevel == 1)
        {
            return;
        }

        if (unlockDialog != null && unlockDialog.IsShowing)
        {
            unlockDialog.Hide();
            unlockHided = true;
        }

        if (collectCrownCanvas == null)
        {
            collectCrownCanvas = Instantiate(collectCrownCanvasPrefab, canvas.transform);
        }

        // As last sibling it draws above everything else on the canvas.
        collectCrownCanvas.transform.SetAsLastSibling();
        collectCrownCanvas.Show();
    }

    public void HideCollectCrownCanvas()
    {
        if (collectCrownCanvas == null)
        {
            return;
        }

        if (unlockHided)
        {
            unlockDialog.ReShow();
            unlockHided = false;
        }

        collectCrownCanvas.Hide();
    }

    public bool HasremoveadsProduct
    {
        get
        {
            // Asks the purchase manager whether the remove-ads product is owned.
            return TalreLia.SettingsObject<TalreLia.Store.Purchase.PurchaseManager>.Instance.HasProduct(Singletons.removeadsProductId);
        }
    }
}
