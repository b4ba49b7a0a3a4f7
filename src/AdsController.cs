using UnityEngine;

using GoogleMobileAds.Api;

/// <summary>
/// Persistent singleton across scenes; a duplicate created on scene reload destroys itself.
/// </summary>
public class AdsController : MonoBehaviour {
	public static AdsController adsController;

	private InterstitialAd interstitial;

	void Awake() {
		if (adsController == null) {
			DontDestroyOnLoad(gameObject);
			adsController = this;

			LoadInterstitial();
		} else if (adsController != this) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Shows the interstitial loaded in advance, if it has loaded, and loads the next one.
	/// </summary>
	public void UpdateInterstitial() {
		if (interstitial.IsLoaded()) {
			interstitial.Show();
		}
		LoadInterstitial();
	}

	private void LoadInterstitial() {
		interstitial = new InterstitialAd("INTERSTITIAL_UNIT_ID");
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}
}
