/*
 * Detail popup for one skin. Show fills in the thumbnail and achievement text. When the skin has
 * an achievement, it also shows a gauge with that achievement's ratio and ratio text; otherwise it
 * hides the gauge. Hide deactivates the whole object.
 */
using UnityEngine;
using UnityEngine.UI;
using TalreLia.UI;

namespace TalreLia.User.UI
{
    public class SkinSelectorDialog : MonoBehaviour
    {
        [SerializeField]
        private Image thumbnail;

        [SerializeField]
        private Text label;

        [SerializeField]
        private Gauge gauge;

        public void Show(Skin skin)
        {
            gameObject.SetActive(true);

            thumbnail.sprite = skin.Thumbnail;
            label.text = skin.GetAchievementText();

            // A skin without an achievement hides the gauge, so no stale ratio from a previous
            // skin stays visible.
            if (skin.Achievement != null)
            {
                gauge.gameObject.SetActive(true);
                gauge.SetRatio(skin.Achievement.GetRatio());
                gauge.SetLabel(skin.Achievement.GetRatioText());
            }
            else
            {
                gauge.gameObject.SetActive(false);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
