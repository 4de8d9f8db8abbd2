// Stand-in for the UM_AdManager ad plug-in (banners and interstitials): ad services are not rebuilt.
// Initialisation and banner loading finish at once; every action is printed.
using System.Collections.Generic;
using UnityEngine;

public static class UM_AdManager
{
    static readonly HashSet<int> visibleBanners = new HashSet<int>();
    static int bannerCount;

    // Stand-in only: how many interstitials have been shown.
    public static int InterstitialsShown;

    public static bool IsInited { get; private set; }

    public static void Init()
    {
        IsInited = true;
        Host.Print("[Ad] ads initialized");
    }

    public static void StartInterstitialAd()
    {
        Host.Print("[Ad] interstitial loaded");
    }

    public static void ShowInterstitialAd()
    {
        InterstitialsShown++;
        Host.Print("[Ad] interstitial shown");
    }

    // A banner shows as soon as it has loaded, which is at once here.
    public static int CreateAdBanner(TextAnchor anchor)
    {
        int id = ++bannerCount;
        visibleBanners.Add(id);
        Host.Print("[Ad] banner " + id + " created at " + anchor + " and shown");
        return id;
    }

    public static bool IsBannerLoaded(int id)
    {
        return id > 0 && id <= bannerCount;
    }

    public static void ShowBanner(int id)
    {
        if (IsBannerLoaded(id))
        {
            visibleBanners.Add(id);
            Host.Print("[Ad] banner " + id + " shown");
        }
    }

    public static void HideBanner(int id)
    {
        if (IsBannerLoaded(id))
        {
            visibleBanners.Remove(id);
            Host.Print("[Ad] banner " + id + " hidden");
        }
    }

    // Stand-in only.
    public static bool IsBannerVisible(int id)
    {
        return visibleBanners.Contains(id);
    }
}
