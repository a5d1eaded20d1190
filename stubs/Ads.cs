// Stand-in for the ad SDK (DCGAds, DCGBannerAds, DCGInterstitialAds, DCGRewardsAds, BannerAd): no ad
// service is reached. Every ad asked for loads at once and says so through its kind's
// onLoadSuccessHandler; a shown interstitial closes at once; a played reward ad is watched to its
// end. Each request is printed as one line.
using System;

public static class DCGAds
{
    public static void InitializeSDK(string channel, string url, string appId, string appKey)
    {
        Console.WriteLine($"[ads] initialized for {appId}");
    }

    /// <summary>For the host: forgets every handler, as a new start of the app would.</summary>
    public static void Reset()
    {
        DCGBannerAds.Reset();
        DCGInterstitialAds.Reset();
        DCGRewardsAds.Reset();
    }
}

public class BannerAd
{
    public const int POSTION_BOTTOM = 1;
}

public static class DCGBannerAds
{
    public static event Action<string> onLoadSuccessHandler;
    public static event Action<string, string> onLoadErrorHandler;
    public static event Action<string> onClickedHandler;
    public static event Action<string> onCloseHandler;

    /// <summary>The slot whose banner is on screen, or null.</summary>
    public static string shown;

    public static void ShowAd(string channel, string slotId, int position)
    {
        Console.WriteLine($"[ads] banner {slotId} shown");
        shown = slotId;
        onLoadSuccessHandler?.Invoke(slotId);
    }

    public static void DestroyAd(string channel, string slotId)
    {
        Console.WriteLine($"[ads] banner {slotId} removed");
        if (shown == slotId) shown = null;
    }

    internal static void Reset()
    {
        onLoadSuccessHandler = null;
        onLoadErrorHandler = null;
        onClickedHandler = null;
        onCloseHandler = null;
        shown = null;
    }
}

public static class DCGInterstitialAds
{
    public static event Action<string> onLoadSuccessHandler;
    public static event Action<string, string> onLoadErrorHandler;
    public static event Action<string> onCloseHandler;
    public static event Action<string> onClickedHandler;

    public static void LoadAd(string channel, string slotId)
    {
        Console.WriteLine($"[ads] interstitial {slotId} loaded");
        onLoadSuccessHandler?.Invoke(slotId);
    }

    public static void ShowAd(string channel, string slotId)
    {
        Console.WriteLine($"[ads] interstitial {slotId} shown and closed");
        onCloseHandler?.Invoke(slotId);
    }

    internal static void Reset()
    {
        onLoadSuccessHandler = null;
        onLoadErrorHandler = null;
        onCloseHandler = null;
        onClickedHandler = null;
    }
}

public static class DCGRewardsAds
{
    public static event Action<string> onLoadSuccessHandler;
    public static event Action<string, string> onLoadErrorHandler;
    public static event Action<string> onShowHandler;
    public static event Action<string, bool> onCloseHandler;
    public static event Action<string, string> onShowErrorHandler;

    public static void LoadRewardAd(string channel, string slotId)
    {
        Console.WriteLine($"[ads] reward {slotId} loaded");
        onLoadSuccessHandler?.Invoke(slotId);
    }

    public static void PlayRewardAd(string channel, string slotId)
    {
        Console.WriteLine($"[ads] reward {slotId} watched to its end");
        onShowHandler?.Invoke(slotId);
        onCloseHandler?.Invoke(slotId, true);
    }

    internal static void Reset()
    {
        onLoadSuccessHandler = null;
        onLoadErrorHandler = null;
        onShowHandler = null;
        onCloseHandler = null;
        onShowErrorHandler = null;
    }
}
