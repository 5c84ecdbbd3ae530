// Stand-in for Google Mobile Ads (no registry serves it): an ad service that lets the calls run and
// prints each one.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        BottomRight,
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        private readonly string name;

        private AdSize(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            private readonly AdRequest request = new AdRequest();

            /// <summary>
            /// The device id is ignored and the request stays empty here; the real builder records
            /// it on the request.
            /// </summary>
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return request;
            }
        }
    }

    public class BannerView
    {
        private readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            Console.WriteLine("BannerView created: " + adUnitId + " " + adSize + " " + position);
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("BannerView loaded: " + adUnitId);
        }

        public void Show()
        {
            Console.WriteLine("BannerView shown");
        }

        public void Hide()
        {
            Console.WriteLine("BannerView hidden");
        }

        public void Destroy()
        {
            Console.WriteLine("BannerView destroyed");
        }
    }

    // Loads at once; Show shows it and the user closes it right away (OnAdClosed).
    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        /// <summary>
        /// Nothing in this stub raises OnAdFailedToLoad or OnAdLeavingApplication; the real ad
        /// raises them on a failed load or when a click leaves the app.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
            Console.WriteLine("InterstitialAd created: " + adUnitId);
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("InterstitialAd loaded: " + adUnitId);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Console.WriteLine("InterstitialAd not loaded");
                return;
            }
            loaded = false;
            Console.WriteLine("InterstitialAd shown");
            Console.WriteLine("InterstitialAd closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
            Console.WriteLine("InterstitialAd destroyed");
        }
    }
}
