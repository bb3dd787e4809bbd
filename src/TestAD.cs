/*
 * Sample behaviour for the vertical promotion icon. Start asks NorneLorScript to load an ad.
 * OnEnable shows the GIF at once if an ad with a vertical GIF has already loaded, and otherwise
 * waits for the loaded events; the handlers activate Icon and pass its components to
 * NorneLorScript.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestAD : MonoBehaviour {
	public Button Icon;
    
	void NorneLorScript_OnVerticalGifLoaded () {
		Icon.gameObject.SetActive (true);
		NorneLorScript.ShowVerticalGif (Icon.GetComponent<OldMoatGames.AnimatedGifPlayer> (), Icon);
	}

	private void NorneLorScript_OnVerticalLoaded (Sprite obj) {
		Icon.gameObject.SetActive(true);
		NorneLorScript.ShowVertical (Icon.GetComponent<RawImage> (), Icon);
	}

	void OnEnable () {
		// Covers the case where the ad finished loading while this component was disabled, when
		// the event would already have fired.
		if (NorneLorScript.isAdLoaded && NorneLor.NorneLorAPI.Instance.isHaveGifVertical) {
			Icon.gameObject.SetActive(true);
			NorneLorScript.ShowVerticalGif (Icon.GetComponent<OldMoatGames.AnimatedGifPlayer> (), Icon);
		}
		NorneLorScript.OnVerticalGifLoaded += NorneLorScript_OnVerticalGifLoaded;
		NorneLorScript.OnVerticalLoaded += NorneLorScript_OnVerticalLoaded;
	}

	/// <summary>
	/// Removes the same handlers that OnEnable added, so enabling the component again does not
	/// stack duplicate subscriptions.
	/// </summary>
	void OnDisable () {
		NorneLorScript.OnVerticalGifLoaded -= NorneLorScript_OnVerticalGifLoaded;
		NorneLorScript.OnVerticalLoaded -= NorneLorScript_OnVerticalLoaded;
	}

	// Use this for initialization
	void Start () {
		NorneLorScript.LoadAd ();
	}

	public void ShowGif () {
		NorneLorScript.ShowVerticalGif ();
	}

	public void ShowPopup () {
		NorneLorScript.ShowVertical ();
	}

	// Update is called once per frame
	void Update () {

	}
}
