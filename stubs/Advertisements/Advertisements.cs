// Stand-in for the ads plugin's Advertisements singleton (the ad networks are not available here): a
// rewarded video and an interstitial are always available and complete at once.
using UnityEngine.Events;

public class Advertisements
{
    private static Advertisements instance;

    public static Advertisements Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Advertisements();
            }
            return instance;
        }
    }

    public bool Initialized { get; private set; }

    public void Initialize()
    {
        Initialized = true;
    }

    public bool IsRewardVideoAvailable()
    {
        return true;
    }

    public void ShowRewardedVideo(UnityAction<bool> CompleteMethod)
    {
        if (CompleteMethod != null)
        {
            CompleteMethod(true);
        }
    }

    public bool IsInterstitialAvailable()
    {
        return true;
    }

    public void ShowInterstitial(UnityAction<bool> InterstitialClosed)
    {
        if (InterstitialClosed != null)
        {
            InterstitialClosed(true);
        }
    }

    public void HideBanner()
    {
    }
}
