/*
 * Wraps the shared rewarded-video ad instance for one scene. Start takes the instance and
 * subscribes this component's handlers, and the public load and show methods request and play an
 * ad. The handlers write the ad's status to infoText and grant the reward through GameManager.
 * When no ad is loaded at show time, AdsManager's own rewarded call runs instead, and OnDestroy
 * unsubscribes and clears the static flag.
 */
using UnityEngine;

using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System;

public class RewardedVideo_Admob : MonoBehaviour
{

    /// <summary>
    /// Set in Start; every other method here relies on Start having run first.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideoAd;

    public Text infoText;

    public string rewardedVideoID;

    /// <summary>
    /// Static, so one flag is shared by all instances of this component across scene loads.
    /// </summary>
    public static bool rewardBasedEventHandlersSet = false;

    // Use this for initialization
    void Start()
    {
        rewardBasedVideoAd = RewardBasedVideoAd.Instance;

        // The ad instance is shared, so its handlers are attached only once, until OnDestroy
        // detaches them for the next scene's instance. Attaching again would run each handler,
        // including the reward, once per subscription.
        if (rewardBasedEventHandlersSet == false)
        {
            rewardBasedVideoAd.OnAdRewarded += HandleOnAdRewarded;
            rewardBasedVideoAd.OnAdClosed += HandleOnAdClosed;
            rewardBasedVideoAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            rewardBasedVideoAd.OnAdLeavingApplication += HandleOnAdLeavingApplication;
            rewardBasedVideoAd.OnAdLoaded += HandleOnAdLoaded;
            rewardBasedVideoAd.OnAdOpening += HandleOnAdOpening;
            rewardBasedVideoAd.OnAdStarted += handleOnAdStarted;

            rewardBasedEventHandlersSet = true;
        }




    }

    public void Reward_Video_Load()
    {
        loadRewardVideoAd();
    }

    public void Reward_Video_Show()
    {
        showRewardVideoAd();
    }

    private void loadRewardVideoAd()
    {
        // Each call builds a fresh default request with the inspector-set ID, and "Loading..."
        // stays shown until the Loaded or Failed handler replaces it.
        rewardBasedVideoAd.LoadAd(new AdRequest.Builder().Build(), rewardedVideoID);
        infoText.text = "Loading...";
    }

    private void showRewardVideoAd()
    {
        // Readiness is checked only at show time, so a show before loading finishes takes the
        // AdsManager branch.
        if (rewardBasedVideoAd.IsLoaded())
        {
            rewardBasedVideoAd.Show();
        }
        else
        {
            AdsManager.Instance.ShowRewardedUnityStartapp();
        }
    }
    public void HandleOnAdRewarded(object sender, EventArgs args)

    {

        infoText.text = "Rewarded";
        // The reward is granted only on this event, while the Closed handler only updates the
        // text.
        GameManager.Instance.Reward();
    }

    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        infoText.text = "Loaded";
    }

    public void HandleOnAdOpening(object sender, EventArgs args)
    {

    }
    public void handleOnAdStarted(object sender, EventArgs args)
    {

    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        infoText.text = "Closed";
        
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // Appends the SDK's failure message to the status text.
        infoText.text = "Failed " + args.Message;

    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args)
    {

    }

    void OnDestroy()
    {
        // Removes each handler that Start added, and resetting the flag lets the next instance's
        // Start subscribe again.
        rewardBasedVideoAd.OnAdRewarded -= HandleOnAdRewarded;
        rewardBasedVideoAd.OnAdClosed -= HandleOnAdClosed;
        rewardBasedVideoAd.OnAdFailedToLoad -= HandleOnAdFailedToLoad;
        rewardBasedVideoAd.OnAdLeavingApplication -= HandleOnAdLeavingApplication;
        rewardBasedVideoAd.OnAdLoaded -= HandleOnAdLoaded;
        rewardBasedVideoAd.OnAdOpening -= HandleOnAdOpening;
        rewardBasedVideoAd.OnAdStarted -= handleOnAdStarted;
        rewardBasedEventHandlersSet = false;
    }

    public void ResetScene()
    {
        // Reloads the scene at build index 0.
        SceneManager.LoadScene(0);
    }

    
}
