/*
 * Escape, or a direct call to DialogConfirmExit, shows an interstitial ad and then opens a native
 * Yes/No exit dialog whose completion handler quits the application on YES.
 */
using UnityEngine;

public class BackKeyConfirmExit : MonoBehaviour
{
    private static System.Action<MNDialogResult> acq;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            DialogConfirmExit();
        }
    }

    public static void DialogConfirmExit()
    {
        AdsManager.ShowInterstitialAd();

        MobileNativeDialog dialog = new MobileNativeDialog("Exit", "Are you sure you want to exit?");
        dialog.OnComplete += OnDialogConfirmExit;
    }

    private static void OnDialogConfirmExit(MNDialogResult result)
    {
        switch (result)
        {
            case MNDialogResult.YES:
                Application.Quit();
                break;

            case MNDialogResult.NO:
                break;
        }

        // Runs after any result, so the banner is hidden whether the player quits or stays.
        AdsManager.HideBanner();
    }
}
