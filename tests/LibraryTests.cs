/*
 * Exercises the libraries under the game on their own: the vibration switches and their encrypted
 * setting, and the skin selector in its Skins scene. It also covers the cross-promotion campaign
 * in the Promo scene, Tenjin instances, encrypted bools, the ad manager's timing and the campaign
 * JSON model. The harness is reached through the H prefix. Platform effects are read back from
 * what the host records: AndroidJavaObject.Calls for vibrations and Application.OpenedUrls for
 * links.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using Newtonsoft.Json;
using NorneLor;
using OldMoatGames;
using TalreLia.Ads;
using TalreLia.User;
using TalreLia.Vibration;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using V = TalreLia.Vibration.VibrationManager.VibrationType;

namespace Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Visible objects with that name in scene order; the helpers below and the #n taps rely on
        /// this order.
        /// </summary>
        static List<GameObject> All(string name) => Engine.SceneObjects().Where(o => o.name == name && Driver.IsVisible(o)).ToList();
        static string[] Texts(string name) => All(name).Select(o => o.GetComponent<Text>().text).ToArray();
        static string[] Thumbnails() => All("Thumbnail").Select(o => o.GetComponent<Image>().sprite.name).ToArray();
        static Color Background(string name) => H.Find(name).GetComponent<Image>().color;
        /// <summary>
        /// Counts recorded platform calls that reached the vibrator: Android vibrate calls plus
        /// Handheld ones.
        /// </summary>
        static int Buzzes() => AndroidJavaObject.Calls.Count(c => c.Contains(".vibrate(") || c.StartsWith("Handheld."));

        /// <summary>
        /// Polls one frame at a time, for up to 100 frames, until the campaign icon shows; if it
        /// never does, the loop simply ends and the assertions that follow fail.
        /// </summary>
        static void LoadPromo()
        {
            H.Start("Promo");
            for (int i = 0; i < 100 && !H.Visible("Icon"); i++) H.Run("frames 1");
        }

        [Fact] // a type reaches the vibrator unless its flag is off or vibration is switched off (saved encrypted)
        public void VibrationReachesTheVibratorUnlessSwitchedOff()
        {
            H.Start();
            var vm = VibrationManager.Instance;
            // ImpactLight is expected to reach Android as vibrate(20).
            Assert.True(vm.Vibrate(V.ImpactLight));
            Assert.EndsWith(".vibrate(20)", AndroidJavaObject.Calls.Last());
            // Turning off the impactLight flag stops only that type.
            vm.Set("impactLight", false);
            Assert.False(vm.Vibrate(V.ImpactLight));
            vm.SetEnable(false);
            string saved = PlayerPrefs.GetString("Vibration");
            // In any letter case, the saved setting must not be empty or a plain bool or 0/1 text.
            Assert.DoesNotContain(saved.ToLowerInvariant(), new[] { "", "0", "1", "false", "true" });

            // The saved string is copied into a fresh start, so the off switch has to be read back
            // from the encrypted pref.
            H.Start(prefs: () => PlayerPrefs.SetString("Vibration", saved));
            Assert.False(VibrationManager.Instance.Enable);
            Assert.False(VibrationManager.Instance.Vibrate(V.ImpactHeavy));
            Assert.Equal(0, Buzzes());
        }

        [Fact] // tabs, the first group's skins, gauge, dialog for a locked tap and a long press, selecting a free skin
        public void SkinSelectorShowsGroupsDialogAndSelects()
        {
            // ExampleGames is the counter behind the locked skin's Play 3 Games goal, so with 2
            // its dialog gauge reads 2/3, about 0.67.
            H.Start("Skins", () => PlayerPrefs.SetInt("ExampleGames", 2));
            H.Run("tap ShowSkins");
            Assert.Equal(new[] { "Basic", "Special" }, Texts("GroupName"));
            Assert.Equal(new[] { "Skin0", "Skin1" }, Thumbnails());
            // The group has two skins, one of them available: 1/2, or 0.50.
            Assert.Contains("SkinsGauge: 0.50", H.Screen());
            Assert.Equal("1/2", H.Text("SkinsGaugeText"));
            Assert.False(H.Visible("SkinDialog"));

            // Item #1 is locked, so tapping it opens the dialog with its achievement.
            H.Run("tap SkinItem(Clone)#1");
            Assert.Equal("Play 3 Games", H.Text("DialogText"));
            Assert.Equal("Play 3 Games", H.Text("AchievementText"));
            Assert.Contains("DialogGauge: 0.67", H.Screen());
            Assert.Equal("2/3", H.Text("DialogGaugeText"));

            // Switches to the Special group, then holds item #0 for 31 frames; this long press
            // opens the dialog with no text and no gauge and does not select the skin.
            H.Run("tap SkinGroupItem(Clone)#1", "frames 1", "hold SkinItem(Clone)#0 31");
            Assert.Equal("", H.Text("DialogText"));
            Assert.False(H.Visible("DialogGauge"));
            Assert.Equal(0, SkinManager.Instance.SelectedSkinId);

            // A plain tap selects the item; ids continue across groups, so Special's first item is
            // id 2, and its background turns green.
            H.Run("tap SkinItem(Clone)#0");
            Assert.Equal(2, SkinManager.Instance.SelectedSkinId);
            Assert.Equal(Color.green, Background("SkinItem(Clone)"));
        }

        [Fact] // the campaign loads onto the icon, a tap opens its url, and so does the popup's Play
        public void PromotionShowsTheCampaignAndOpensItsUrl()
        {
            LoadPromo();
            var api = NorneLorAPI.Instance;
            var icon = H.Find("Icon");
            Assert.NotNull(api.VerticalTexture);
            // The icon must show the very texture object the API holds.
            Assert.Same(api.VerticalTexture, icon.GetComponent<RawImage>().texture);
            var gif = icon.GetComponent<AnimatedGifPlayer>();
            Assert.True(gif.IsPlaying);
            Assert.EndsWith("vertical.gif", gif.FileName);
            // The expected link is built from Config.appId; both the icon and the popup's Play
            // must open it.
            string url = "https://store.example/apps/" + Config.appId;
            H.Run("tap Icon");
            Assert.Equal(new[] { url }, Application.OpenedUrls);

            H.Run("tap ShowPopup");
            Assert.Same(api.VerticalSprite, H.Find("VerticalPopupImage").GetComponent<Image>().sprite);
            H.Run("tap Play");
            Assert.Equal(new[] { url, url }, Application.OpenedUrls);
            // No engine errors may be logged anywhere along the promotion flow.
            Assert.Empty(Engine.Errors);
        }

        [Fact] // one started instance per key and per key and secret, kept across loads
        public void TenjinKeepsOneStartedInstancePerKey()
        {
            H.Start();
            // Instances are cached by key alone and by key with secret as separate entries.
            var a = Tenjin.getInstance("lib-key");
            var b = Tenjin.getInstance("lib-key", "secret");
            Assert.Same(a, Tenjin.getInstance("lib-key"));
            Assert.Same(b, Tenjin.getInstance("lib-key", "secret"));
            Assert.NotSame(a, b);
            Assert.NotSame(a, Tenjin.getInstance("lib-other"));
            // Tuple equality checks key and secret together; the key-only instance has no secret.
            Assert.Equal(("lib-key", (string)null), (a.ApiKey, a.SharedSecret));
            Assert.Equal(("lib-key", "secret"), (b.ApiKey, b.SharedSecret));
            // After a scene load, both references must still be live.
            Engine.LoadScene("Main");
            Assert.True(a != null && b != null);
        }

        [Fact] // encrypted bool: round trip per key; altered, missing or another key's value gives the default
        public void EncryptedBoolFallsBackToDefault()
        {
            H.Start();
            // Each value is saved under its own key and read back with the opposite default, so a
            // match shows a real round trip.
            TalreLia.IOUtility.PlayerPrefs.SaveEncryptedBool("A", false);
            Assert.False(TalreLia.IOUtility.PlayerPrefs.LoadEncryptedBool("A", true));
            TalreLia.IOUtility.PlayerPrefs.SaveEncryptedBool("B", true);
            Assert.True(TalreLia.IOUtility.PlayerPrefs.LoadEncryptedBool("B", false));
            // B's stored text placed under A does not decode as true, so the stored value is tied
            // to its key.
            PlayerPrefs.SetString("A", PlayerPrefs.GetString("B"));
            Assert.False(TalreLia.IOUtility.PlayerPrefs.LoadEncryptedBool("A", false));
            // One appended character spoils the value, so the default comes back.
            PlayerPrefs.SetString("B", PlayerPrefs.GetString("B") + "0");
            Assert.False(TalreLia.IOUtility.PlayerPrefs.LoadEncryptedBool("B", false));
            // A key that was never saved returns the given default.
            Assert.True(TalreLia.IOUtility.PlayerPrefs.LoadEncryptedBool("C", true));
        }

        [Fact] // type switches: each notification type has its own flag; UnityVibrate ignores type flags
        public void VibrationTypeSwitches()
        {
            H.Start();
            // Set returns the manager, so the switch and the reference come from one call.
            var vm = VibrationManager.Instance.Set("notificationSuccess", false);
            Assert.False(vm.Vibrate(V.NotificationSuccess));
            Assert.Equal(0, Buzzes());
            Assert.True(vm.Vibrate(V.NotificationWarning));
            // A warning goes out as a single vibrate call with a timing pattern.
            Assert.EndsWith(".vibrate(0,15,120,15, -1)", AndroidJavaObject.Calls.Last());
            foreach (var flag in new[] { "selectionChange", "impactLight", "impactMedium", "impactHeavy", "notificationWarning", "notificationFailure" })
                vm.Set(flag, false);
            Assert.False(vm.Vibrate(V.NotificationFailure));
            // UnityVibrate still fires with every type flag off, through Handheld.Vibrate.
            Assert.True(vm.Vibrate(V.UnityVibrate));
            Assert.Equal("Handheld.Vibrate()", AndroidJavaObject.Calls.Last());
            // Two buzzes in all: the warning and the Handheld one.
            Assert.Equal(2, Buzzes());
        }

        [Fact] // groups: switching rebuilds the items and moves the tab highlight, re-tapping keeps them; met achievements count as available
        public void SkinGroupsRebuildOnlyOnSwitch()
        {
            H.Start("Skins", () => PlayerPrefs.SetInt("ExampleGames", 3));
            H.Run("tap ShowSkins");
            // With ExampleGames at 3, both skins of the first group are available.
            Assert.Equal("2/2", H.Text("SkinsGaugeText"));
            var shown = All("SkinItem(Clone)");
            H.Run("tap SkinGroupItem(Clone)#0", "frames 1");
            // Re-tapping the open group keeps the very same item objects.
            Assert.Equal(shown, All("SkinItem(Clone)"));
            H.Run("tap SkinGroupItem(Clone)#1", "frames 1");
            // Switching groups destroys the old items; Unity's equality reports a destroyed object
            // as null.
            Assert.True(shown.All(o => o == null));
            Assert.Equal(new[] { "Skin2", "Skin3" }, Thumbnails());
            // The tab highlight moves: the first tab goes back to white and the chosen one turns
            // green.
            Assert.Equal(new[] { Color.white, Color.green }, All("SkinGroupItem(Clone)").Select(o => o.GetComponent<Image>().color));
        }

        [Fact] // achievement: ratio is counter over target; met, and its skin available, from ratio 1
        public void AchievementIsMetAtRatioOne()
        {
            H.Start("Skins");
            // The second skin of the first group, whose achievement target is 3.
            var skin = SkinManager.Instance.GetSkinGroups()[0].Skins[1];
            PlayerPrefs.SetInt("ExampleGames", 1);
            // Compared to 4 decimal places, since 1/3 is not exact as a float.
            Assert.Equal(1f / 3, skin.Achievement.GetRatio(), 4);
            Assert.Equal("1/3", skin.Achievement.GetRatioText());
            Assert.False(skin.IsAvailable());
            PlayerPrefs.SetInt("ExampleGames", 3);
            Assert.True(skin.Achievement.IsMet() && skin.IsAvailable());
            // Going past the target keeps the skin available.
            PlayerPrefs.SetInt("ExampleGames", 5);
            Assert.True(skin.IsAvailable());
        }

        [Fact] // ads: success on the next frame; the rewarded ad reloads after 5 s; no interstitial once ads are removed
        public void AdsFailWithReasonsAndSucceedNextFrame()
        {
            H.Start();
            // Waiting 300 frames first lets the rewarded video finish loading.
            H.Run("frames 300");
            var ads = AdManager.Instance;
            var log = new List<string>();
            ads.ShowRewardBasedVideo(p => log.Add("reward " + p), r => log.Add("fail"));
            // The log stays empty during the call itself.
            Assert.Empty(log);
            H.Run("frames 1");
            Assert.Equal(new[] { "reward Rewarded" }, log);
            ads.ShowRewardBasedVideo(p => log.Add("reward again"), r => log.Add("fail " + r));
            // A second show right away fails at once, before any frame runs.
            Assert.StartsWith("fail ", log.Last());
            // Counted from that failure, the video is still not loaded after 298 frames and is
            // loaded by 300.
            H.Run("frames 298");
            Assert.False(ads.IsRewardBasedVideoLoaded());
            H.Run("frames 2");
            Assert.True(ads.IsRewardBasedVideoLoaded());

            log.Clear();
            // With ads removed, the interstitial must end in a single failure callback.
            EasyMobile.Advertising.RemoveAds(false);
            ads.ShowInterstitial(() => log.Add("shown"), r => log.Add("fail " + r));
            H.Run("frames 1");
            Assert.Single(log);
            // The entry is longer than the prefix, so the reason is not empty.
            Assert.True(log[0].Length > "fail ".Length && log[0].StartsWith("fail "));
        }

        [Fact] // campaign parsing: the server's JSON numbers map to ImageType; the GIF url is kept
        public void CampaignJsonParsesIntoCampaignResult()
        {
            LoadPromo();
            var api = NorneLorAPI.Instance;
            // These values come from the campaign that the Promo scene loaded.
            Assert.Equal(1, api.Campaign.campaignId);
            Assert.Equal(new[] { ImageType.Vertical, ImageType.VerticalGif }, api.Campaign.images.Select(i => i.type));
            Assert.True(api.isHaveGifVertical);
            // The GIF url is taken from the second image, the VerticalGif one.
            Assert.Equal(api.Campaign.images[1].url, api.VerticalGifUrl);
            // Hand-written JSON with the numbers 0 to 3 shows the order in which the numbers map
            // onto the four ImageType names.
            var all = JsonConvert.DeserializeObject<CampaignResult>("{\"images\":[{\"type\":0},{\"type\":1},{\"type\":2},{\"type\":3}]}");
            Assert.Equal(new[] { ImageType.Vertical, ImageType.Horizontal, ImageType.VerticalGif, ImageType.HorizontalGif }, all.images.Select(i => i.type));
        }
    }
}
