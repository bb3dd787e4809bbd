using System;
using System.Collections.Generic;
using NorneLor;
using OldMoatGames;
using TalreLia.UI;
using TalreLia.User;
using TalreLia.User.UI;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    using Skin = TalreLia.User.Skin;

    /// <summary>The example scenes of the two library parts that no scene of the game uses.</summary>
    public static class ExampleScenes
    {
        public static PromotionServer Server { get; private set; }

        /// <summary>A skin selector over two groups of blank skins, set on SkinManager as a game's settings would be.</summary>
        public static void BuildSkins()
        {
            SkinManager.Instance.Set("skinGroups", new List<SkinGroup> { Group("Basic", 0, 1), Group("Special", 2, 3) });
            var prefabs = Obj("Prefabs");
            prefabs.SetActive(false);

            var groupItem = Obj("SkinGroupItem", prefabs.transform);
            groupItem.Add<SkinGroupItem>().Set("label", Label("GroupName", groupItem.transform)).Set("background", groupItem.Add<Image>());
            var skinItem = Obj("SkinItem", prefabs.transform);
            skinItem.Add<SkinItem>().Set("thumbnail", Picture("Thumbnail", skinItem.transform)).Set("background", skinItem.Add<Image>());

            var canvas = Obj("Canvas").Add<Canvas>().transform;
            var selector = Obj("SkinSelector", canvas).Add<SkinSelector>();
            var t = selector.transform;
            var dialog = Obj("SkinDialog", t).Add<SkinSelectorDialog>();
            dialog.Set("thumbnail", Picture("DialogThumbnail", dialog.transform)).Set("label", Label("DialogText", dialog.transform))
                .Set("gauge", MakeGauge("DialogGauge", dialog.transform));
            Press("CloseDialog", dialog.transform, dialog.Hide, "CLOSE");
            var scroll = Obj("Scroll", t).Add<ScrollRect>();
            selector.Set("skinGroupsContent", Obj("Groups", t).Add<RectTransform>()).Set("skinGroupItemprefab", groupItem)
                .Set("skinsContent", Obj("Skins", scroll.transform).Add<RectTransform>()).Set("skinItemPrefab", skinItem)
                .Set("scroll", scroll).Set("skinsGauge", MakeGauge("SkinsGauge", t)).Set("dialog", dialog)
                .Set("achievementText", Label("AchievementText", t));
            Press("Return", t, selector.OnClickReturnButton, "RETURN");
            Press("ShowSkins", canvas, selector.Show, "SKINS");
            selector.Hide();
        }

        static SkinGroup Group(string name, int freeId, int lockedId)
        {
            var achievement = New<Achievement>().Set("text", "Play 3 Games").Set("counterKey", "ExampleGames").Set("target", 3);
            var skins = new List<Skin>
            {
                New<Skin>().Set("id", freeId).Set("thumbnail", Blank("Skin" + freeId)),
                New<Skin>().Set("id", lockedId).Set("thumbnail", Blank("Skin" + lockedId)).Set("achievement", achievement),
            };
            return New<SkinGroup>().Set("name", name).Set("skins", skins);
        }

        static T New<T>() => (T)Activator.CreateInstance(typeof(T), true);

        static Gauge MakeGauge(string name, Transform parent)
        {
            var go = Obj(name, parent);
            return go.Add<Gauge>().Set("fill", Picture(name, go.transform)).Set("label", Label(name + "Text", go.transform));
        }

        /// <summary>TestAD with its icon and an IconPopup, against the promotion server stand-in on loopback.</summary>
        public static void BuildPromo()
        {
            if (Server == null)
            {
                Server = new PromotionServer();
                Config.baseUrl = Server.Start();
            }
            var canvas = Obj("Canvas").Add<Canvas>().transform;
            var icon = Press("Icon", canvas);
            icon.gameObject.Add<RawImage>();
            icon.gameObject.Add<AnimatedGifPlayer>();
            icon.gameObject.SetActive(false);
            var testAd = Obj("TestAD", canvas).Add<TestAD>();
            testAd.Icon = icon;
            Press("ShowGif", canvas, testAd.ShowGif, "GIF");
            Press("ShowPopup", canvas, testAd.ShowPopup, "POPUP");

            var popup = Obj("IconPopup", canvas).Add<IconPopup>();
            popup.VerticalPopup = Obj("VerticalPopup", popup.transform);
            popup.verticalImagePopup = Picture("VerticalPopupImage", popup.VerticalPopup.transform);
            Press("Play", popup.VerticalPopup.transform, popup.OnPlayClick, "PLAY");
            Press("Close", popup.VerticalPopup.transform, popup.HideVerticalPopup, "CLOSE");
            popup.Vertical = Obj("Vertical", popup.transform);
            popup.verticalImage = Picture("VerticalImage", popup.Vertical.transform);
            popup.VerticalGif = Obj("VerticalGif", popup.transform);
            popup.verticalImageGif = popup.VerticalGif.Add<AnimatedGifPlayer>();
            Press("CloseGif", popup.VerticalGif.transform, popup.HideVerticalGif, "CLOSE");
            foreach (var part in new[] { popup.VerticalPopup, popup.Vertical, popup.VerticalGif }) part.SetActive(false);
        }
    }
}
