/*
 * Toggles sound-effect volume between 0 and 1 and swaps the icon to match; any volume at or below
 * 0.5 counts as muted for both the icon and the toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    [SerializeField] Image mute;
    [SerializeField] Sprite muteOn, muteOff;

    void Awake()
    {
        SetVisibility();
    }

    void SetVisibility()
    {
        mute.sprite = SoundManager.Instance.SEVolume <= 0.5f ? muteOn : muteOff;
    }

    public void Mute()
    {
        if (SoundManager.Instance.SEVolume > 0.5f)
        {
            SoundManager.Instance.SEVolume = 0f;
        }
        else
        {
            SoundManager.Instance.SEVolume = 1f;
        }
        SetVisibility();
    }
}
