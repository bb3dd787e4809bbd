/*
 * A cell that shows a skin's thumbnail and colours its background by the skin's state, and reports
 * clicks and long presses to SkinSelector. isPressed and pressedTime link the handlers: a press
 * starts the timer, Update fires the long press and clears the flag, so the later release finds it
 * cleared. SetSkin must run first, because every handler uses skin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TalreLia.User.UI
{
    /// <summary>
    /// A skin of the skin selector. A release counts as a click; a press held LongPressSeconds
    /// counts as a long press instead, and its release does nothing.
    /// </summary>
    public class SkinItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private const float LongPressSeconds = 0.5f;

        [SerializeField] private Image thumbnail;
        [SerializeField] private Image background;

        private Skin skin;
        private bool isPressed;
        private float pressedTime;

        public void SetSkin(Skin skin)
        {
            this.skin = skin;
            thumbnail.sprite = skin.Thumbnail;
            Refresh();
        }

        public void Refresh()
        {
            var selector = SkinSelector.Instance;
            // Selected wins over availability, so a selected skin always shows SelectedColor.
            if (skin.IsSelected)
            {
                background.color = selector.SelectedColor;
            }
            else
            {
                background.color = skin.IsAvailable() ? selector.AvailableColor : selector.UnavailableColor;
            }
        }

        private void Update()
        {
            // Time.time is scaled game time, so with timeScale 0 a held press never fires. For
            // example, a press at 10.0 fires on the first frame at or after 10.5.
            if (isPressed && Time.time - pressedTime >= LongPressSeconds)
            {
                isPressed = false;
                SkinSelector.Instance.OnLongPressSkin(skin);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
            pressedTime = Time.time;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // A release within 0.5 s counts as a click. A release with no press before it does
            // nothing.
            if (isPressed)
            {
                isPressed = false;
                SkinSelector.Instance.OnClickSkin(skin);
            }
        }
    }
}
