// Stand-in for Google's mobile ads plugin, an ad service that isn't rebuilt here: a request loads a
// blank placeholder interstitial, and showing one prints a line.
using System;

public static class GoogleMobileAdsPlugin
{
    static string adUnit;
    static bool loaded;

    public static event Action InterstitialReceivedAd;

    public static void CreateInterstitial(string adUnitId)
    {
        adUnit = adUnitId;
        loaded = false;
    }

    public static void RequestInterstitial(bool isTesting)
    {
        loaded = true;
        InterstitialReceivedAd?.Invoke();
    }

    /// <summary>Shows the loaded interstitial, once; does nothing when none is loaded.</summary>
    public static void ShowInterstitial()
    {
        if (!loaded)
            return;
        loaded = false;
        Console.WriteLine("ad: interstitial " + adUnit + " shown");
    }
}
