/*
 * A tab that keeps its SkinGroup and reports presses to SkinSelector.Instance, which decides what
 * to show. It takes its colour from the selector's selected and unselected colours.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TalreLia.User.UI
{
    /// <summary>
    /// A group tab of the skin selector. A tap shows the group's skins.
    /// </summary>
    public class SkinGroupItem : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] private Text label;
        [SerializeField] private Image background;

        public SkinGroup SkinGroup { get; private set; }

        public void SetSkinGroup(SkinGroup group)
        {
            SkinGroup = group;
            label.text = group.Name;
        }

        public void SetSelected(bool selected)
        {
            background.color = selected ? SkinSelector.Instance.SelectedColor : SkinSelector.Instance.UnselectedColor;
        }

        /// <summary>
        /// Reacts on press rather than release, so the tab switches as soon as it is touched, even
        /// if the touch then becomes a drag.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            // SkinGroup stays null until SetSkinGroup has run.
            SkinSelector.Instance.OnClickSkinGroup(SkinGroup);
        }
    }
}
