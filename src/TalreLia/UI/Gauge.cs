/*
 * Shows a ratio as an Image fill next to a text label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalreLia.UI
{
    public class Gauge : MonoBehaviour
    {
        [SerializeField] private Image fill;
        [SerializeField] private Text label;

        public void SetRatio(float ratio)
        {
            // Unity clamps fillAmount to 0–1, so a ratio outside that range shows as empty or
            // full.
            fill.fillAmount = ratio;
        }

        public void SetLabel(string text)
        {
            label.text = text;
        }
    }
}
