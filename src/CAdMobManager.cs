/*
 * Wraps Google Mobile Ads banner, interstitial and rewarded video behind a static singleton that
 * other scripts reach through s_oAdMobManager. Start registers the singleton and requests every
 * ad. The banner loads hidden and is shown on demand, and each closed interstitial is destroyed
 * and replaced by a fresh request. A PlayerPrefs flag, enabled by default, gates the banner and
 * interstitial calls, so turning ads off persists across sessions.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

public class CAdMobManager : MonoBehaviour
{

    public static float s_iBannerHeight;
    public static CAdMobManager s_oAdMobManager;
    public static BannerView s_oBannerView;
    public static InterstitialAd s_oInterstitial;
    public static InterstitialAd s_oInapp;
    public RewardBasedVideoAd rewardBasedVideo;
    private bool _bStartUpdateBanner = false;
    private bool _bStartUpdateInterstitial = false;
    private bool _bBannerActive = false;
    private bool _bBannerVisible = false;
    private bool _bInterstitialActive = false;
    public string BannerID;
    public string InterstitialID;
    public string VedioID;

    string adsEnabledPlayerPrefString = "ALLINONE_ADS_ENABLED";


    /// <summary>
    /// Stored as an int where 1 means enabled; a missing key reads as enabled, and any other value
    /// reads as disabled.
    /// </summary>
    public bool AdsEnabled
    {
        get
        {
            int adsEnabled = PlayerPrefs.GetInt(adsEnabledPlayerPrefString, 1);

            if (adsEnabled == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        set
        {

            if (value)
            {
                PlayerPrefs.SetInt(adsEnabledPlayerPrefString, 1);
            }
            else
            {
                PlayerPrefs.SetInt(adsEnabledPlayerPrefString, 0);
            }

        }
    }

    // Use this for initialization
    void Start()
    {
        s_oAdMobManager = gameObject.GetComponent<CAdMobManager>();
        initADS();
    }


    public void initADS()
    {

        RequestBanner();
        RequestInterstitial();
        InitRewardedVideo();

    }



    /// <summary>
    /// Depends on InitRewardedVideo having set rewardBasedVideo, which initADS does during Start.
    /// </summary>
    public void RequestRewardBasedVideo()
    {
        string adUnitId = VedioID;

        rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
    }
    /// <summary>
    /// Every ad load uses this request, so its test devices, keyword and extras apply to banners,
    /// interstitials and rewarded video alike.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
        return new AdRequest
                .Builder()
                .AddTestDevice(AdRequest.TestDeviceSimulator)
                .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
                .AddKeyword("game")
                .TagForChildDirectedTreatment(false)
                .AddExtra("color_bg", "9B30FF")
                .Build();
    }



    private void InitRewardedVideo()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;

    } 
    public void ShowRewardBasedVideo()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            print("Reward based video ad is not ready yet");
        }
    }


    public void RequestBanner()
    {
        string adUnitId = BannerID;

			// With ads disabled no BannerView is created; showBanner and hideBanner check the same
			// flag before touching s_oBannerView.
			if (AdsEnabled){
        s_oBannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        // Load the banner with the request.
        s_oBannerView.LoadAd(CreateAdRequest());
        // The banner starts hidden and appears only once showBanner is called.
        s_oBannerView.Hide();
			}
    }


    private void RequestInterstitial()
    {
        string adUnitId = InterstitialID;

        // Initialize an InterstitialAd.
        s_oInterstitial = new InterstitialAd(adUnitId);

        // Load the interstitial with the request.
        s_oInterstitial.LoadAd(CreateAdRequest());


        // Each new InterstitialAd gets its own closed handler, which destroys it and requests a
        // replacement.
        s_oInterstitial.OnAdClosed += InterstitialHandleOnAdClosed;


    }





    public void showBanner()
    {
        if (AdsEnabled)
        {
            s_oBannerView.Show();
        }
    }
    public void hideBanner()
    {   
        if (AdsEnabled)
        {
            s_oBannerView.Hide();
        }
    }

    public void DisableAds()
    {
        // Hides before clearing the flag, because hideBanner does nothing once AdsEnabled is
        // false.
        hideBanner();

        AdsEnabled = false;
    }

    public void InterstitialHandleOnAdClosed(object sender, EventArgs args)
    {
        s_oInterstitial.Destroy();

        RequestInterstitial();
    }



    public void showInterstitial()
    {
        if (AdsEnabled)
        {
            s_oInterstitial.Show();
        }
    }


}
