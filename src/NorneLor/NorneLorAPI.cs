/*
 * Downloads a campaign JSON from Config.Url and then its images, all in one coroutine on a
 * GameObject that Instance creates on first read and keeps across scene loads. LoadCampaign starts
 * that coroutine, which fills Campaign, VerticalTexture, VerticalSprite and VerticalGifUrl and
 * then calls onLoaded. A failed campaign request logs a warning and ends without calling onLoaded.
 * A failed image request is logged and skipped. Read the properties only after the callback.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace NorneLor
{
    /// <summary>Loads the campaign at Config.Url and its images.</summary>
    public class NorneLorAPI : MonoBehaviour
    {
        private static NorneLorAPI instance;

        public static NorneLorAPI Instance
        {
            get
            {
                // Unity's overloaded == is also true once the object has been destroyed, so a new
                // loader is made in that case too.
                if (instance == null)
                {
                    var go = new GameObject("NorneLorAPI");
                    // Keeps the loader, and any coroutine it is running, alive through scene
                    // changes.
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<NorneLorAPI>();
                }
                return instance;
            }
        }

        public bool isHaveGifVertical { get; private set; }
        public CampaignResult Campaign { get; private set; }
        public Texture2D VerticalTexture { get; private set; }
        public Sprite VerticalSprite { get; private set; }
        public string VerticalGifUrl { get; private set; }

        /// <summary>Loads the campaign; onLoaded runs once it and its images are ready.</summary>
        public void LoadCampaign(Action onLoaded)
        {
            StartCoroutine(Load(onLoaded));
        }

        private IEnumerator Load(Action onLoaded)
        {
            var req = UnityWebRequest.Get(Config.Url);
            yield return req.SendWebRequest();
            // Ending here means onLoaded is never called, so callers see no load at all.
            if (!string.IsNullOrEmpty(req.error))
            {
                Debug.LogWarning("NorneLor: " + req.error);
                yield break;
            }
            Campaign = JsonConvert.DeserializeObject<CampaignResult>(req.downloadHandler.text);
            foreach (var image in Campaign.images)
            {
                // Only Vertical images are downloaded. If the campaign lists several, each
                // successful one overwrites the last.
                if (image.type == ImageType.Vertical)
                {
                    var imageReq = UnityWebRequest.Get(image.url);
                    yield return imageReq.SendWebRequest();
                    if (!string.IsNullOrEmpty(imageReq.error))
                    {
                        Debug.LogWarning("NorneLor: " + imageReq.error);
                        continue;
                    }
                    // The 2x2 size is only a start; LoadImage resizes the texture to the decoded
                    // image.
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(imageReq.downloadHandler.data);
                    VerticalTexture = tex;
                    // The sprite covers the whole texture, with its pivot at the centre.
                    VerticalSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
                else if (image.type == ImageType.VerticalGif)
                {
                    // The GIF is not fetched here; only its URL is kept, for a GIF player to load.
                    VerticalGifUrl = image.url;
                    isHaveGifVertical = true;
                }
            }
            // This runs after every successful campaign request, even if no image loaded.
            onLoaded();
        }
    }
}
