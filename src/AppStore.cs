/*
 * Backs the store and reward buttons: More opens a store developer page, ShowDialogRewardAds asks
 * AdsManager for a reward-video prompt, and LateUpdate keeps ButtonGift enabled only while a
 * rewarded video is available.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppStore : MonoBehaviour
{
    public Button ButtonGift;

    public void More()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=ObnoTor");
        Debug.Log("https://play.google.com/store/apps/developer?id=ObnoTor");
    }

    public void ShowDialogRewardAds()
    {
        AdsManager.ShowDialogRewardAds("Watch video to get 2000 coins ? ");
    }

    void LateUpdate()
    {
        if (ButtonGift != null)
            ButtonGift.interactable = AdsManager.IsRewardedVideoAvailable();
    }
}
