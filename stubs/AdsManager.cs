// A stand-in for the game's manager of its ad networks, not the real one: it shows no ad and prints
// one line that names what it would show or hide.
using System;

public class AdsManager
{
    public static AdsManager Instance = new AdsManager();

    void Say(string what)
    {
        Console.WriteLine("AdsManager: " + what);
    }

    public void Nativealargedestroy()
    {
        Say("hide large native ad");
    }

    public void HideBanner()
    {
        Say("hide banner");
    }

    public void nativeaddLarge()
    {
        Say("show large native ad");
    }

    public void ShowBannerAtTopLeft()
    {
        Say("show banner at top left");
    }

    public void FailAd_Heyzapp_Admob_Unity_Applovin_Startapp()
    {
        Say("show fail ad");
    }

    public void CompleteAd_Unity_Admob_Applovin_StartAppIntertitial()
    {
        Say("show complete ad");
    }

    public void PauseAd_Unity_Heyzapp_admob_applovin_Startapp()
    {
        Say("show pause ad");
    }

    public void ShowInterstitial()
    {
        Say("show interstitial");
    }

    public void ShowRewardedUnityStartapp()
    {
        Say("show rewarded video of Unity or StartApp");
    }
}
