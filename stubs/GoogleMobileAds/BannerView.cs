// Stand-in for the Google Mobile Ads SDK's banner types, GoogleMobileAds.Api (BannerView, AdSize,
// AdPosition, AdRequest) (the ad network is not available here): a banner that takes the calls to
// load, show and hide it; nothing is shown.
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
        }

        public void LoadAd(AdRequest request)
        {
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }
    }
}
