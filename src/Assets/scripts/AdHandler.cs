/*
 * Static wrapper around the AdmobAd singleton. While Persistent.disableAds is false, showAdvert
 * loads a smart banner at the top or bottom and then shows it. Interstitial loading and banner
 * hiding are passed straight through.
 */
using UnityEngine;

public class AdHandler
{
    public static bool initialised = false;
    static bool hasLoadedOne;
    static bool lastWasTop;
    public static void init(bool force = false)
    {
        if (initialised == false || force) 
        {
            initialised = true;
        }
    }

    public static void showInterstitial(bool hide = false)
    {
        AdmobAd.Instance().LoadInterstitialAd(_hideInterstitial: hide);
    }

    public static void showAdvert(bool top = true)
    {
        if(willAdvertShow)
        {
            // A banner is reloaded only when the requested position differs from the last one or
            // none has been loaded yet; repeating the same position just re-shows the loaded
            // banner.
            if(lastWasTop != top || hasLoadedOne == false)
            {
                lastWasTop = top;
                hasLoadedOne = true;
                if (top == true)
                {
                    AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.BannerAdType_Smart, AdmobAd.AdLayout.AdTop);
                }
                else
                {
                    AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.BannerAdType_Smart, AdmobAd.AdLayout.AdBottom);
                }
            }
            AdmobAd.Instance().ShowBannerAd();
        }
    }

    public static void hideAdvert()
    {
        AdmobAd.Instance().HideBannerAd();
    }

    public static bool willAdvertShow 
    {
        get{return Persistent.disableAds == false;}
    }
}
