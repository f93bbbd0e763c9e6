// Stand-in for the AdMob ads plugin (AdmobAd): no ad network here. It keeps what it was told and shows nothing.
public class AdmobAd
{
	public enum BannerAdType { BannerAdType_Banner, BannerAdType_Smart }
	public enum AdLayout { AdTop, AdBottom }

	static AdmobAd instance;

	public int interstitialsLoaded;
	public bool lastInterstitialHidden;
	public BannerAdType bannerType;
	public AdLayout bannerLayout;
	public bool bannerLoaded;
	public bool bannerShown;

	public static AdmobAd Instance()
	{
		if (instance == null) instance = new AdmobAd();
		return instance;
	}

	public void LoadInterstitialAd(bool _hideInterstitial)
	{
		interstitialsLoaded++;
		lastInterstitialHidden = _hideInterstitial;
	}

	public void LoadBannerAd(BannerAdType type, AdLayout layout)
	{
		bannerType = type;
		bannerLayout = layout;
		bannerLoaded = true;
	}

	public void ShowBannerAd() { bannerShown = true; }
	public void HideBannerAd() { bannerShown = false; }
}
