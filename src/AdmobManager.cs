/*
 * Loads and shows a rewarded video through Google Mobile Ads and runs a caller-supplied action
 * once the viewer earns the reward. Start keeps a single persistent instance, picks the ad unit id
 * for the platform, initializes the SDK, requests the first ad and subscribes the handlers.
 * ShowRewardVideo stores the action that HandleReward later runs, and HandleClosed requests the
 * next ad.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using UnityEngine.Events;

public class AdmobManager : MonoBehaviour
{
    public string androidRewardId;
    public string iosRewardId;
    public string appId;
    /// <summary>
    /// Stays null on platforms other than Android and iOS unless isDebug replaces it.
    /// </summary>
    string rewardId;

    public bool isDebug;

    public static AdmobManager instance;
    RewardBasedVideoAd rewardBasedVideo;
    UnityAction rewardFunction;

    /// <summary>
    /// Needs rewardBasedVideo and rewardId to be set already, so Start assigns both before the
    /// first call.
    /// </summary>
    void RequestRewardBasedVideo()
    {
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, rewardId);
    }

    private void Start()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            rewardId = androidRewardId;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            rewardId = iosRewardId;
        }
        if (isDebug)
        {
            rewardId = "YOUR_DEBUG_REWARD_AD_UNIT_ID";
        }
        MobileAds.Initialize(appId);
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
        this.RequestRewardBasedVideo();
        this.rewardBasedVideo.OnAdRewarded += this.HandleReward;
        this.rewardBasedVideo.OnAdClosed += this.HandleClosed;
        this.rewardBasedVideo.OnAdFailedToLoad += this.HandleClosed;
        this.rewardBasedVideo.OnAdLeavingApplication += this.HandleClosed;
    }



    /// <summary>
    /// Runs the stored action at most once, then clears it so a later reward cannot repeat it.
    /// </summary>
    void HandleReward(object sender, Reward args)
    {
        if (rewardFunction != null)
        {
            rewardFunction();
            rewardFunction = null;
        }
    }

    public void ShowRewardVideo(UnityAction _rewardFunction)
    {
        // If no ad is loaded, nothing is shown and the action stays stored until another call
        // replaces it.
        rewardFunction = _rewardFunction;
        Debug.Log("called");
        if (this.rewardBasedVideo.IsLoaded())
            this.rewardBasedVideo.Show();
    }

    void HandleClosed(object sender, EventArgs args)
    {
        this.RequestRewardBasedVideo();
    }
}
