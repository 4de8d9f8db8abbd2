/*
 * Unity runs Start as a coroutine that initializes the ad manager and polls every half second
 * until initialization finishes. If forced ads are allowed, it starts interstitials, creates a
 * bottom-centre banner, waits for it to load, then hides it.
 */
using UnityEngine;
using System.Collections;

public class AdModAds : GlobalMonoSingleton<AdModAds>
{
    /// <summary>
    /// Set only when allowForceAds is true; otherwise it keeps its default value.
    /// </summary>
    public static int bannerId;
    private IEnumerator Start()
    {
        UM_AdManager.Init();
        yield return new WaitForSeconds(1);
        while (!UM_AdManager.IsInited)
        {
            yield return new WaitForSeconds(0.5f);
        }
        if (AdsManager.allowForceAds)
        {
            UM_AdManager.StartInterstitialAd();
            bannerId = UM_AdManager.CreateAdBanner(TextAnchor.LowerCenter);
            Debug.Log("Call AdModAds CreateAdBanner()");
            while (!UM_AdManager.IsBannerLoaded(bannerId))
            {
                yield return new WaitForSeconds(0.5f);
            }
            // Hiding only after loading leaves the banner loaded but not visible.
            UM_AdManager.HideBanner(bannerId);
        }
    }
}
