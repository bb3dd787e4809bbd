/*
 * Shows and spins a loading icon while the ad manager reports no rewarded video loaded, and hides
 * it once one is. When loaded it rechecks after half a second plus a frame; otherwise it checks
 * every frame.
 */
using TalreLia;
using System.Collections;
using UnityEngine;

public class RewardLoadingIcon : MonoBehaviour
{
    [SerializeField] UnityEngine.UI.Image image;

    IEnumerator Start()
    {
        while (true)
        {
            if (SettingsObject<TalreLia.Ads.AdManager>.Instance.IsRewardBasedVideoLoaded())
            {
                image.enabled = false;
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                image.enabled = true;

                // Five degrees per frame, so the spin speed follows the frame rate.
                Vector3 rot = new Vector3(0, 0, 5f);
                transform.Rotate(rot);
            }

            yield return null;
        }
    }
}
