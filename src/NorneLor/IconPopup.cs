/*
 * Holds two orientations (vertical and horizontal) of promotion visuals: a popup with an Image, a
 * smaller panel with an Image, and a panel with an animated GIF player. Every Show method turns
 * its panel on and stores the caller's callback in PlayClick, and OnPlayClick later calls that
 * callback. Because the event is assigned with "=" rather than "+=", each Show replaces any
 * earlier handler, so the panel shown last decides what a click does. Awake keeps the object alive
 * across scene loads, so the assigned images and the stored callback carry over from one scene to
 * the next.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NorneLor
{
    public class IconPopup : MonoBehaviour
    {
        public GameObject VerticalPopup;
        public Image verticalImagePopup;
        public GameObject HorizontaPopupl;
        public Image horizontalImagePopup;

        public GameObject Vertical;
        public Image verticalImage;
        public GameObject Horizontal;
        public Image horizontalImage;
        public GameObject VerticalGif;
        public OldMoatGames.AnimatedGifPlayer verticalImageGif;

        public GameObject HorizontalGif;
        public OldMoatGames.AnimatedGifPlayer horizontalImageGif;

        /// <summary>
        /// Holds the click action from the most recent Show call; only one handler is kept at a
        /// time.
        /// </summary>
        public event Action PlayClick;

        private void Awake()
        {
            // Without this, the panels and their loaded images would be destroyed on the next
            // scene load.
            DontDestroyOnLoad(gameObject);
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void HideVerticalPopup()
        {

            VerticalPopup.SetActive(false);
        }

        public void ShowVerticalPopup(Action playClick)
        {
            VerticalPopup.SetActive(true);
            PlayClick = playClick;
        }

        public void HideHorizontalPopup()
        {
            HorizontaPopupl.SetActive(false);
        }

        public void ShowHorizontalPopup(Action playClick)
        {
            HorizontaPopupl.SetActive(true);
            PlayClick = playClick;
        }

        public void HideVertical()
        {
            Vertical.SetActive(false);
        }

        public void ShowVertical(Action playClick)
        {
            Vertical.SetActive(true);
            PlayClick = playClick;
        }

        public void HideHorizontal()
        {
            Horizontal.SetActive(false);
        }

        public void ShowHorizontal(Action playClick)
        {
            Horizontal.SetActive(true);
            PlayClick = playClick;
        }


        public void ShowHorizontalGif(Action playClick)
        {
            HorizontalGif.SetActive(true);
            horizontalImageGif.Init();
            PlayClick = playClick;

        }
        public void ShowVerticalGif(Action playClick)
        {
            VerticalGif.SetActive(true);
            // Init runs after SetActive(true), so the player starts while its object is already
            // active.
            verticalImageGif.Init();
            PlayClick = playClick;
        }

        public void HideHorizontalGif()
        {
            HorizontalGif.SetActive(false);
        }

        public void HideVerticalGif()
        {
            VerticalGif.SetActive(false);
        }

        /// <summary>
        /// Needs a prior Show call so that PlayClick has been assigned before a click arrives.
        /// </summary>
        public void OnPlayClick()
        {
            PlayClick();
        }

        /// <summary>
        /// Puts one sprite on both the small panel and the popup of the chosen orientation, so the
        /// two always show the same picture.
        /// </summary>
        public void SetImage(Sprite sprite, bool isVertical)
        {
            if (isVertical)
            {
                verticalImage.sprite = sprite;
                verticalImagePopup.sprite = sprite;
            }
            else
            {
                horizontalImage.sprite = sprite;
                horizontalImagePopup.sprite = sprite;
            }
        }

        /// <summary>
        /// The vertical branch only stores the file name and leaves Init to ShowVerticalGif, while
        /// the horizontal branch also calls Init right away.
        /// </summary>
        public void SetGifImage(string url , bool isVertical)
        {
            if (isVertical)
            {
                verticalImageGif.FileName = url;
            }
            else
            {
                horizontalImageGif.FileName = url;
                horizontalImageGif.Init();
            }
        }
    }
}
