/*
 * Handles the HUD buttons: most handlers play the click sound and spawn a pooled panel or dialog
 * under Board.Instance.ParentTranformCanvas, and some also show an interstitial ad. Rating the app
 * and liking the Facebook page share one flow. A confirm dialog comes first; on Yes the Player
 * flag goes to PENDING and the store or page opens. When the app resumes, OnApplicationPause sees
 * PENDING and offers the bonus, and its callback marks the flag ALREADY and grants 10 hints or
 * bombs. Once a flag is ALREADY, its button opens the store or page directly with no dialog or
 * bonus.
 */
using UnityEngine;
using UnityEngine.UI;
using Reign;

public class HudControl : MonoBehaviourSingleton<HudControl>
{
    public GameObject ButtonCollection;

    public void Start()
    {
        // The collection button is shown only for the two Dragon Ball WP8 variants.
        ButtonCollection.SetActive(Define.Game == GAME.DRAGON_BALL_EASY_WP8 || Define.Game == GAME.DRAGON_BALL_HARD_WP8);
    }

    #region CALL_BACK ========================================
    public void TriggerLoadSceneGameplay()
    {
        // Reloading the Gameplay scene is how a level restarts; timeScale is set back to 1 so the
        // new scene doesn't inherit a changed time scale.
        Application.LoadLevelAsync("Gameplay");
        Time.timeScale = 1;
    }

    public void ButtonIAPShop_OnClick()
    {
        ObjectPoolExtensions.Spawn(Refap.PanelIAPShop, Board.Instance.ParentTranformCanvas);

        SoundManager.Instance.Play(Refap.SFX_BUTTON_CLICK);
    }

    public void ButtonExit_OnClick()
    {
        SoundManager.Instance.Play(Refap.SFX_BUTTON_CLICK);
        BackKeyConfirmExit.DialogConfirmExit();
    }

    public void ButtonPause_OnClick()
    {
        ObjectPoolExtensions.Spawn(Refap.PanelPause, Board.Instance.ParentTranformCanvas);

        SoundManager.Instance.Play(Refap.SFX_BUTTON_CLICK);
        AdsManager.ShowInterstitialAd();
    }

    public void ButtonRestart_OnClick()
    {
        GameObject obj = ObjectPoolExtensions.Spawn(Refap.ConfirmDialog, Board.Instance.ParentTranformCanvas);
        // No title is passed; RestartCallback receives the player's answer.
        obj.GetComponent<ConfirmDialog>().Show(null, SmartLocalization.LanguageManager.Instance.GetTextValue("Text.ConfirmRestartLevel"), ConfirmDialogType.YesNo, RestartCallback);

        SoundManager.Instance.Play(Refap.SFX_BUTTON_CLICK);
        AdsManager.ShowInterstitialAd();
    }

    /// <summary>
    /// Only Yes restarts; any other result leaves the level as it is.
    /// </summary>
    void RestartCallback(ConfirmDialogResult result)
    {
        if (result == ConfirmDialogResult.Yes)
            TriggerLoadSceneGameplay();
    }

    public void ButtonHelp_OnClick()
    {
        ObjectPoolExtensions.Spawn(Refap.PanelHelp, Board.Instance.ParentTranformCanvas);

        SoundManager.Instance.Play(Refap.SFX_BUTTON_CLICK);
    }

    public void ButtonRate_OnClick()
    {
        // A player who already has the reward goes straight to the store, without the bonus offer.
        if (Singleton<Player>.Instance.RateStore == RATE.ALREADY)
        {
            RateStore();
        }
        else
        {
            GameObject obj = ObjectPoolExtensions.Spawn(Refap.ConfirmDialog, Board.Instance.ParentTranformCanvas);
            obj.GetComponent<ConfirmDialog>().Show(null, SmartLocalization.LanguageManager.Instance.GetTextValue("Text.HarlyRateStore"), ConfirmDialogType.YesNo, RateStoreCallback);
        }

        SoundManager.Instance.Play(Refap.SFX_BUTTON_CLICK);
    }

    void RateStoreCallback(ConfirmDialogResult result)
    {
        if (result == ConfirmDialogResult.Yes)
        {
            Singleton<Player>.Instance.RateStore = RATE.PENDING;
            RateStore();
            Player.Save();
        }
    }

    void RateStore()
    {
        // All IDs come from Define; PackageName fills both the Google Play and the Amazon bundle
        // IDs, with Google Play as the chosen store.
        MarketingManager.OpenStoreForReview(new MarketingDesc()
        {
            Editor_URL = "http://evrania.co/",
            Win8_PackageFamilyName = Define.Win8AppID(),
            iOS_AppID = Define.IOSAppID(),
            BB10_AppID = Define.BBAppID(),
            Android_MarketingStore = MarketingStores.GooglePlay,
            Android_GooglePlay_BundleID = Define.PackageName(),
            Android_Amazon_BundleID = Define.PackageName(),
        });
    }

    public void ButtonRanking_OnClick()
    {
        SoundManager.Instance.Play(Refap.SFX_BUTTON_CLICK);
        ObjectPoolExtensions.Spawn(Refap.PanelRanking, Board.Instance.ParentTranformCanvas);
    }

    public void ButtonCollection_OnClick()
    {
        SoundManager.Instance.Play(Refap.SFX_BUTTON_CLICK);

        // Same Dragon Ball check as in Start; for other variants the click only plays the sound.
        if (Define.Game == GAME.DRAGON_BALL_EASY_WP8 || Define.Game == GAME.DRAGON_BALL_HARD_WP8)
        {
            GameObject prefab = Resources.Load<GameObject>("Refaps/Component/PanelCollectionDragonBall");
            ObjectPoolExtensions.Spawn(prefab, Board.Instance.ParentTranformCanvas);
        }
    }

    public void ButtonFacebook_OnClick()
    {
        if (Singleton<Player>.Instance.LikeFacebook == RATE.ALREADY)
        {
            LikeFacebook();
        }
        else
        {
            GameObject obj = ObjectPoolExtensions.Spawn(Refap.ConfirmBonus, Board.Instance.ParentTranformCanvas);
            obj.GetComponent<ConfirmDialog>().Show(null, SmartLocalization.LanguageManager.Instance.GetTextValue("Text.ConfirmLikeFacebook"), ConfirmDialogType.YesNo, LikeFacebookCallback);
            // The ConfirmBonus prefab carries both a ConfirmDialog and a ConfirmBonus component,
            // and the bomb type marks which bonus this offer concerns.
            obj.GetComponent<ConfirmBonus>().SetType(BONUS_TYPE.BOMB);
        }

        SoundManager.Instance.Play(Refap.SFX_BUTTON_CLICK);
    }

    void LikeFacebookCallback(ConfirmDialogResult result)
    {
        if (result == ConfirmDialogResult.Yes)
        {
            Singleton<Player>.Instance.LikeFacebook = RATE.PENDING;
            LikeFacebook();
        }
    }

    void LikeFacebook()
    {
        Application.OpenURL("https://www.facebook.com/examplegamespage");
    }
    #endregion CALL_BACK ========================================

    public void OnApplicationPause(bool paused)
    {
        // Only resuming (paused == false) is handled; this is where a PENDING rate or like is
        // turned into a bonus offer.
        if (!paused)
        {
            if (Singleton<Player>.Instance.RateStore == RATE.PENDING)
            {
                GameObject obj = ObjectPoolExtensions.Spawn(Refap.ConfirmBonus, Board.Instance.ParentTranformCanvas);
                obj.GetComponent<ConfirmDialog>().Show(null, SmartLocalization.LanguageManager.Instance.GetTextValue("Text.ConfirmRateStoreBonus"), ConfirmDialogType.Confirm, RateStoreBonusCallback);
                obj.GetComponent<ConfirmBonus>().SetType(BONUS_TYPE.HINT);
            }

            // The two flags are checked independently, so when both are PENDING two bonus dialogs
            // are spawned.
            if (Singleton<Player>.Instance.LikeFacebook == RATE.PENDING)
            {
                GameObject obj = ObjectPoolExtensions.Spawn(Refap.ConfirmBonus, Board.Instance.ParentTranformCanvas);
                obj.GetComponent<ConfirmDialog>().Show(null, SmartLocalization.LanguageManager.Instance.GetTextValue("Text.ConfirmLikeFacebookBonus"), ConfirmDialogType.Confirm, LikeFacebookBonusCallback);
                obj.GetComponent<ConfirmBonus>().SetType(BONUS_TYPE.BOMB);
            }
        }
    }

    void RateStoreBonusCallback(ConfirmDialogResult result)
    {
        // The result is not checked: closing this Confirm dialog in any way grants 10 hints and
        // marks the reward as given, so it is offered only once.
        Singleton<Player>.Instance.RateStore = RATE.ALREADY;
        Singleton<Player>.Instance.AmountHint += 10;

        // Refreshes the hint button's label to the new count.
        Board.Instance.ButtonHint.GetComponentInChildren<Text>().text = Singleton<Player>.Instance.AmountHint.ToString();

        Player.Save();

        SoundManager.Instance.Play(Refap.SFX_BUTTON_CLICK);
    }

    void LikeFacebookBonusCallback(ConfirmDialogResult result)
    {
        // Same as RateStoreBonusCallback, but for bombs and the Facebook flag.
        Singleton<Player>.Instance.LikeFacebook = RATE.ALREADY;
        Singleton<Player>.Instance.AmountBomb += 10;

        Board.Instance.ButtonBomb.GetComponentInChildren<Text>().text = Singleton<Player>.Instance.AmountBomb.ToString();

        Player.Save();

        SoundManager.Instance.Play(Refap.SFX_BUTTON_CLICK);
    }
}
