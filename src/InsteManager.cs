using DG.Tweening;
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Keeps one interstitial loading; after a close, a failed load or leaving the app, it is destroyed
/// and replaced by a new request.
/// </summary>
public class InsteManager : MonoBehaviour
{
    public string Android_Interstitial;
    public string ios_Interstitial;

    private InterstitialAd interstitial;

    //これを最初に。
    void Awake()
    {
        RequestInterstitial();
    }

    //インスタシャル広告
    public void RequestInterstitial()
    {
        string adUnitId = Android_Interstitial;

        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);

        AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();

        // Called when an ad request failed to load.
        this.interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        // Called when the ad is closed.
        this.interstitial.OnAdClosed += HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        this.interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }

    //閉じたときから。
    //Closeした際、解放して再度読み込む
    private void HandleInterstitialClosed(object sender, EventArgs args)
    {
        // An interstitial shows only once, so the used instance is destroyed before a replacement
        // is requested.
        if (interstitial != null)
        {
            interstitial.Destroy();

        }
        //↓の処理で次回緑時に広告を読み込む
        RequestInterstitial();
    }

    private void HandleInterstitialFailedToLoad(object sender, EventArgs args)
    {
        if (interstitial != null)
        {
            interstitial.Destroy();

        }
        //↓の処理で次回緑時に広告を読み込む
        RequestInterstitial();
    }


    private void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        if (interstitial != null)
        {
            interstitial.Destroy();

        }
        //↓の処理で次回緑時に広告を読み込む
        RequestInterstitial();
    }

    public void ShowInste()
    {
        // Does nothing when no ad has loaded yet and does not request one.
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }
    public void SceneMove()
    {
        // Destroys the ad without requesting another.
        interstitial.Destroy();
    }
}
