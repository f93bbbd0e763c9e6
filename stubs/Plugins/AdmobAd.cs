// Stand-in for the AdMob ads plugin (AdmobAd): no ad network here. It shows nothing; each call is written to the log.
using UnityEngine;

public class AdmobAd
{
	public enum BannerAdType { BannerAdType_Banner, BannerAdType_Smart }
	public enum AdLayout { AdTop, AdBottom }

	static AdmobAd instance;

	public static AdmobAd Instance()
	{
		if (instance == null) instance = new AdmobAd();
		return instance;
	}

	public void LoadInterstitialAd(bool _hideInterstitial)
	{
		Debug.Log("AdmobAd: LoadInterstitialAd hide " + _hideInterstitial);
	}

	public void LoadBannerAd(BannerAdType type, AdLayout layout)
	{
		Debug.Log("AdmobAd: LoadBannerAd " + type + " " + layout);
	}

	public void ShowBannerAd() { Debug.Log("AdmobAd: ShowBannerAd"); }
	public void HideBannerAd() { Debug.Log("AdmobAd: HideBannerAd"); }
}
