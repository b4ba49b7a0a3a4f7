// Stand-in for the Google Mobile Ads SDK, not the real one: the ad service can't be had here. An ad loads at once and showing it prints a line.
using System;

namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public AdRequest Build() => new AdRequest();
		}
	}

	public class InterstitialAd {
		bool loaded;

		public InterstitialAd(string unitId) {}
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() => loaded;

		public void Show() {
			loaded = false;
			Console.WriteLine("interstitial shown");
		}
	}
}
