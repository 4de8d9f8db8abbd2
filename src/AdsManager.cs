using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The one door to the ad plug-ins. Banners and interstitials show only while the player has not
/// bought the removal of ads; a rewarded video is always the player's own choice.
/// </summary>
public static class AdsManager
{
    public static bool allowForceAds = true;
    const string RewardedVideo = "rewardedVideo";
    static string rewardMessage;

    static AdsManager()
    {
        Advertisement.Initialize(Define.UnityGameID());
    }

    static bool AdsAllowed()
    {
        return !Singleton<Player>.Instance.AdsRemoved;
    }

    public static void ShowBanner()
    {
        if (AdsAllowed())
            UM_AdManager.ShowBanner(AdModAds.bannerId);
    }

    public static void HideBanner()
    {
        UM_AdManager.HideBanner(AdModAds.bannerId);
    }

    public static void ShowInterstitialAd()
    {
        if (AdsAllowed())
            UM_AdManager.ShowInterstitialAd();
    }

    public static void ShowForceAds()
    {
        if (allowForceAds)
            ShowInterstitialAd();
    }

    public static bool IsRewardedVideoAvailable()
    {
        return Advertisement.IsReady(RewardedVideo);
    }

    /// <summary>
    /// Asks first; on Yes plays the video and, when it was watched to the end, gives one of each
    /// supply the message names.
    /// </summary>
    public static void ShowDialogRewardAds(string message)
    {
        rewardMessage = message;
        GameObject obj = ObjectPoolExtensions.Spawn(Refap.ConfirmDialog, Board.Instance.ParentTranformCanvas);
        obj.GetComponent<ConfirmDialog>().Show(null, message, ConfirmDialogType.YesNo, RewardAdsCallback);
    }

    static void RewardAdsCallback(ConfirmDialogResult result)
    {
        if (result == ConfirmDialogResult.Yes && IsRewardedVideoAvailable())
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = RewardedVideoResult;
            Advertisement.Show(RewardedVideo, options);
        }
    }

    static void RewardedVideoResult(ShowResult result)
    {
        if (result != ShowResult.Finished)
            return;
        Player player = Singleton<Player>.Instance;
        if (rewardMessage.Contains("Hint"))
            player.AmountHint++;
        if (rewardMessage.Contains("Bomb"))
            player.AmountBomb++;
        if (rewardMessage.Contains("Extra Time"))
            player.AmountTimePlus++;
        if (rewardMessage.Contains("Refesh"))
            player.AmountRefesh++;
        Player.Save();
    }
}
