// Stand-in for the Android Native plugin's AdMob controller: banners and shown interstitials are recorded
// (public list and counter) and logged, nothing is shown; banners load and interstitials close on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { BANNER, FULL_BANNER, MEDIUM_RECTANGLE }

public class GoogleMobileAdBanner {
	public int id;
	public int x;
	public int y;
	public bool IsOnScreen;
	public Action<GoogleMobileAdBanner> OnLoadedAction;

	public void Show() {
		IsOnScreen = true;
		Debug.Log("Banner " + id + " shown");
	}

	public void Hide() {
		IsOnScreen = false;
		Debug.Log("Banner " + id + " hidden");
	}

	public void SetBannerPosition(int x, int y) {
		this.x = x;
		this.y = y;
		Debug.Log("Banner " + id + " at " + x + "," + y);
	}
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController> {
	public List<GoogleMobileAdBanner> banners = new List<GoogleMobileAdBanner>();
	public bool isInterstitialLoaded;
	public int interstitialsShown;
	int nextBannerId = 1;

	public void Init(string bannerUnitId) {
	}

	public void SetInterstisialsUnitID(string unitId) {
	}

	public void AddKeyword(string keyword) {
	}

	/// <summary>
	/// The anchor and size are ignored here; the plugin places and sizes the banner by them.
	/// </summary>
	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) {
		return AddBanner(new GoogleMobileAdBanner());
	}

	public GoogleMobileAdBanner CreateAdBanner(int x, int y, GADBannerSize size) {
		return AddBanner(new GoogleMobileAdBanner { x = x, y = y });
	}

	GoogleMobileAdBanner AddBanner(GoogleMobileAdBanner banner) {
		banner.id = nextBannerId++;
		banners.Add(banner);
		Later(() => {
			if (!banners.Contains(banner)) {
				return;
			}
			banner.IsOnScreen = true;
			banner.OnLoadedAction?.Invoke(banner);
		});
		return banner;
	}

	public void DestroyBanner(int id) {
		banners.RemoveAll(b => b.id == id);
	}

	/// <summary>
	/// Loads at once here; the plugin fetches the ad over the network first.
	/// </summary>
	public void LoadInterstitialAd() {
		isInterstitialLoaded = true;
	}

	public void ShowInterstitialAd() {
		if (!isInterstitialLoaded) {
			return;
		}
		isInterstitialLoaded = false;
		interstitialsShown++;
		Debug.Log("Interstitial shown");
		Later(() => dispatchEvent("on_interstitial_ad_closed"));
	}
}
