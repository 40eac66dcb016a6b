// Stand-in for the Google Mobile Ads SDK's banner types, GoogleMobileAds.Api (BannerView, AdSize,
// AdPosition, AdRequest) (the ad network is not available here): a banner that remembers whether it
// has loaded an ad and whether it is shown.
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId;
            Position = position;
        }

        public string AdUnitId { get; private set; }

        public AdPosition Position { get; private set; }

        public bool Loaded { get; private set; }

        public bool Visible { get; private set; }

        public void LoadAd(AdRequest request)
        {
            Loaded = true;
        }

        public void Show()
        {
            Visible = true;
        }

        public void Hide()
        {
            Visible = false;
        }
    }
}
