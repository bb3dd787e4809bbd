using System;
using EasyMobile;

namespace TalreLia.Ads
{
    /// <summary>
    /// Shows ads through the ad SDK. The SDK's completion callbacks are passed to the main thread;
    /// when no ad can show, onFailure gets the reason at once.
    /// </summary>
    public class AdManager : SettingsObject<AdManager>
    {
        public void ShowInterstitial(Action onSuccess, Action<string> onFailure)
        {
            if (Advertising.IsAdRemoved())
            {
                onFailure("Ads are removed.");
                return;
            }
            if (!Advertising.IsInterstitialAdReady())
            {
                onFailure("Interstitial ad is not loaded.");
                return;
            }

            Action<string> completed = null;
            completed = placement =>
            {
                Advertising.InterstitialAdCompleted -= completed;
                SingletonMonoBehaviour<MainThreadActionContainer>.Instance.Add(onSuccess);
            };
            Advertising.InterstitialAdCompleted += completed;
            Advertising.ShowInterstitialAd();
        }

        public bool IsRewardBasedVideoLoaded()
        {
            return Advertising.IsRewardedAdReady();
        }

        /// <summary>
        /// onSuccess gets the name of the reward, the placement of the ad.
        /// </summary>
        public void ShowRewardBasedVideo(Action<string> onSuccess, Action<string> onFailure)
        {
            if (!Advertising.IsRewardedAdReady())
            {
                onFailure("Rewarded ad is not loaded.");
                return;
            }

            Action<string> completed = null;
            completed = placement =>
            {
                Advertising.RewardedAdCompleted -= completed;
                SingletonMonoBehaviour<MainThreadActionContainer>.Instance.Add(() => onSuccess(placement));
            };
            Advertising.RewardedAdCompleted += completed;
            Advertising.ShowRewardedAd();
        }

        public void HideBanner()
        {
            Advertising.HideBannerAd();
        }
    }
}
