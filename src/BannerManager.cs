using DG.Tweening;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

public class BannerManager : MonoBehaviour
{
    public string Android_Banner;
    public string ios_Banner;

    public BannerView bannerView;

    //これを最初に。
    void Awake()
    {
        RequestBanner();
    }
    /// <summary>
    /// Each call destroys the banner it replaces, makes a new smart banner anchored bottom-right
    /// and starts loading it.
    /// </summary>
    public void RequestBanner()
    {
        string adUnitId = Android_Banner;
        this.bannerView?.Destroy();
        // Initialize a BannerView.
        this.bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.BottomRight);

        // Create an ad request.
        AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();
        // Load the banner with the request.
        this.bannerView.LoadAd(request);
    }
    /// <summary>
    /// key 0 shows, 1 hides, 2 destroys and 3 requests a new banner; any other value does nothing.
    /// </summary>
    public void BannerBtn(int key)
    {
        switch (key)
        {
            case 0:
                this.bannerView?.Show();
                break;
            case 1:
                this.bannerView?.Hide();
                break;
            case 2:
                this.bannerView?.Destroy();
                this.bannerView = null;
                break;
            case 3:
                RequestBanner();
                break;
        }
    }
}
