/*
 * Links NorneLorAPI to the UI. LoadAd starts the download, and OnLoaded sets isAdLoaded, then
 * raises OnVerticalLoaded with the sprite and OnVerticalGifLoaded when a GIF URL exists. The Show
 * methods put the loaded image into a given RawImage, a GIF player or the scene's IconPopup, and
 * make a tap open Campaign.url. They read NorneLorAPI's state, so call them only after the load.
 */
using System;
using NorneLor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Shows the cross-promotion campaign that NorneLorAPI loads.</summary>
public static class NorneLorScript
{
    public static bool isAdLoaded { get; private set; }

    public static event Action<Sprite> OnVerticalLoaded;
    public static event Action OnVerticalGifLoaded;

    public static void LoadAd()
    {
        NorneLorAPI.Instance.LoadCampaign(OnLoaded);
    }

    private static void OnLoaded()
    {
        isAdLoaded = true;
        var api = NorneLorAPI.Instance;
        // Each event fires only if its data exists and someone has subscribed. A listener added
        // after the load misses it and can check isAdLoaded instead.
        if (api.VerticalSprite != null && OnVerticalLoaded != null)
        {
            OnVerticalLoaded(api.VerticalSprite);
        }
        if (api.isHaveGifVertical && OnVerticalGifLoaded != null)
        {
            OnVerticalGifLoaded();
        }
    }

    public static void ShowVertical(RawImage icon, Button button)
    {
        icon.texture = NorneLorAPI.Instance.VerticalTexture;
        OpenOnClick(button);
    }

    public static void ShowVerticalGif(OldMoatGames.AnimatedGifPlayer gif, Button button)
    {
        gif.FileName = NorneLorAPI.Instance.VerticalGifUrl;
        gif.Init();
        OpenOnClick(button);
    }

    public static void ShowVertical()
    {
        // Each call searches the loaded scenes again for an active IconPopup.
        var popup = UnityEngine.Object.FindObjectOfType<IconPopup>();
        popup.SetImage(NorneLorAPI.Instance.VerticalSprite, true);
        popup.ShowVerticalPopup(OpenCampaign);
    }

    public static void ShowVerticalGif()
    {
        var popup = UnityEngine.Object.FindObjectOfType<IconPopup>();
        popup.SetGifImage(NorneLorAPI.Instance.VerticalGifUrl, true);
        popup.ShowVerticalGif(OpenCampaign);
    }

    private static void OpenOnClick(Button button)
    {
        // Clearing first stops repeated Show calls from stacking handlers that would open the URL
        // several times. RemoveAllListeners does not remove listeners set in the inspector.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(OpenCampaign);
    }

    private static void OpenCampaign()
    {
        Application.OpenURL(NorneLorAPI.Instance.Campaign.url);
    }
}
