// Stand-in for the ad network (Ads_Manager), which cannot be had here: a video and an interstitial are always ready, and showing one completes on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ads_Manager
{
    static readonly Ads_Manager instance = new Ads_Manager();

    /// <summary>True while a reward video is showing.</summary>
    public bool isPlayVideo;
    public Action OnRewardVideoSucess;
    public Action OnInterstitialAdClose;

    public static Ads_Manager Instance()
    {
        return instance;
    }

    /// <summary>Nothing to set up: the stand-in's ads are always loaded.</summary>
    public void Init()
    {
    }

    /// <summary>Nothing to load: the stand-in's ads are always loaded.</summary>
    public void CheckAds()
    {
    }

    public void ShowBannerView()
    {
        Debug.Log("Ads: show banner");
    }

    public void HideBannerView()
    {
        Debug.Log("Ads: hide banner");
    }

    public bool IsInterstitialLoaded()
    {
        return true;
    }

    public bool IsRewardVideoLoaded()
    {
        return true;
    }

    /// <summary>Shows an interstitial; it closes on the next frame and calls OnInterstitialAdClose.</summary>
    public void showResultAds()
    {
        Debug.Log("Ads: show interstitial");
        MEC.Timing.RunCoroutine(NextFrame(() => OnInterstitialAdClose?.Invoke()));
    }

    /// <summary>Shows a reward video; it is watched to the end on the next frame and calls OnRewardVideoSucess.</summary>
    public void ShowVideoAds()
    {
        Debug.Log("Ads: show reward video");
        isPlayVideo = true;
        MEC.Timing.RunCoroutine(NextFrame(() =>
        {
            isPlayVideo = false;
            OnRewardVideoSucess?.Invoke();
        }));
    }

    static IEnumerator<float> NextFrame(Action complete)
    {
        yield return MEC.Timing.WaitForOneFrame;
        complete();
    }
}
