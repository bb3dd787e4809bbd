// Stand-in for the ad and billing SDK (EasyMobile): ads "show" and complete at once, a rewarded ad
// takes 5 s of game time to load; billing owns nothing and every purchase fails unless test code
// sets InAppPurchasing.Paid.
using System;
using UnityEngine;

namespace EasyMobile
{
    public static class RuntimeManager
    {
        private static bool initialized;

        public static bool IsInitialized()
        {
            return initialized;
        }

        /// <summary>
        /// Starts the SDK, which loads its ads afresh.
        /// </summary>
        public static void Init()
        {
            initialized = true;
            Advertising.LoadAds();
        }
    }

    /// <summary>
    /// Interstitials are ready once the SDK is started. A rewarded ad is loaded five seconds of game
    /// time after the start and after each show; after RemoveAds no interstitial is ready.
    /// </summary>
    public static class Advertising
    {
        private const string AdRemovedKey = "EasyMobile.AdRemoved";
        private const float RewardedLoadSeconds = 5f;

        private static float rewardedLoadedAt;

        /// <summary>Gets the placement name.</summary>
        public static event Action<string> InterstitialAdCompleted;

        /// <summary>Gets the placement name.</summary>
        public static event Action<string> RewardedAdCompleted;

        public static bool IsAdRemoved()
        {
            return PlayerPrefs.GetInt(AdRemovedKey, 0) == 1;
        }

        public static void RemoveAds(bool revokeConsents)
        {
            PlayerPrefs.SetInt(AdRemovedKey, 1);
        }

        public static bool IsInterstitialAdReady()
        {
            return RuntimeManager.IsInitialized() && !IsAdRemoved();
        }

        public static void ShowInterstitialAd()
        {
            if (!IsInterstitialAdReady())
            {
                return;
            }
            Debug.Log("Interstitial ad shown");
            InterstitialAdCompleted?.Invoke("Interstitial");
        }

        public static bool IsRewardedAdReady()
        {
            return RuntimeManager.IsInitialized() && Time.time >= rewardedLoadedAt;
        }

        public static void ShowRewardedAd()
        {
            if (!IsRewardedAdReady())
            {
                return;
            }
            rewardedLoadedAt = Time.time + RewardedLoadSeconds;
            Debug.Log("Rewarded ad shown");
            RewardedAdCompleted?.Invoke("Rewarded");
        }

        internal static void LoadAds()
        {
            rewardedLoadedAt = Time.time + RewardedLoadSeconds;
        }

        public static void HideBannerAd()
        {
            Debug.Log("Banner ad hidden");
        }
    }

    public class ProductInfo
    {
        public ProductInfo(string unityProductId)
        {
            UnityProductId = unityProductId;
        }

        public string UnityProductId { get; private set; }
    }

    /// <summary>
    /// Unpaid: owns nothing and every purchase fails. Only the Tests assembly can set Paid.
    /// </summary>
    public static class InAppPurchasing
    {
        internal static bool Paid;

        public static event Action<ProductInfo> PurchaseCompleted;

        public static event Action<ProductInfo, string> PurchaseFailed;

        public static bool IsProductOwned(string productId)
        {
            return Paid;
        }

        public static void Purchase(string productId)
        {
            ProductInfo product = new ProductInfo(productId);
            if (Paid)
            {
                PurchaseCompleted?.Invoke(product);
            }
            else
            {
                PurchaseFailed?.Invoke(product, "unpaid");
            }
        }
    }
}
