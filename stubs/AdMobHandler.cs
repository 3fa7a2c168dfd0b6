// Stand-in for the AdMob ad service: prints what would be shown instead of showing ads.
using System;
using UnityEngine;

public static class AdMobHandler {

    public static void SetBannerAdVisible(bool visible) {
        Host.Print(visible ? "[ad] banner shown" : "[ad] banner hidden");
    }

    /// <summary>
    /// The ad is shown and closed at once, then the callback runs.
    /// </summary>
    public static void ShowInterstitialAd(Action callback) {
        Host.Print("[ad] interstitial shown");
        Host.Print("[ad] interstitial closed");
        if (callback != null) {
            callback();
        }
    }
}
