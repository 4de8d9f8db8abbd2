/*
 * Shows one pack in the shop and runs its purchase. SetType must come first, because it builds
 * mPackIAP and fills the labels through Apply, and both ButtonBuy_OnClick and the purchase
 * callback read mPackIAP. A successful purchase adds the pack's amount to all four Player counters
 * and sets AdsRemoved. It also records a first-time pack as bought, reapplies the view so that
 * pack's buy button is disabled, saves, and shows a success dialog. Any other outcome shows the
 * failure dialog.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Reign;

public class PackIAPControl : MonoBehaviour
{
    public Image ImageRibbon;
    public Text TextPromotion;
    public Text TextAmountHint;
    public Text TextAmountBomb;
    public Text TextAmountTime;
    public Text TextAmountRefesh;
    public Text TextPercentMore;
    public Text TextPrice;

    public IAP Type;
    public PackIAP mPackIAP;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetType(IAP iap)
    {
        Type = iap;
        mPackIAP = new PackIAP(Type);

        Apply();
    }

    void Apply()
    {
        // All four item labels show the same number, since one purchase grants AmountBonus of
        // each.
        TextAmountHint.text = "= " + mPackIAP.AmountBonus.ToString();
        TextAmountBomb.text = TextAmountHint.text;
        TextAmountTime.text = TextAmountHint.text;
        TextAmountRefesh.text = TextAmountHint.text;
        TextPercentMore.text = mPackIAP.PercentMore.ToString() + "% " + SmartLocalization.LanguageManager.Instance.GetTextValue("Text.More");
        TextPrice.text = mPackIAP.Price;

        // Only one ribbon label is chosen, in the order FirstTime, MostPopular, BestValue, and
        // only FirstTime recolours the ribbon yellow; with no flag the ribbon is left as it was.
        if (mPackIAP.FirstTime)
        {
            ImageRibbon.gameObject.SetActive(true);
            ImageRibbon.color = Color.yellow;
            TextPromotion.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Text.FirstTime");
        }
        else if (mPackIAP.MostPopular)
        {
            ImageRibbon.gameObject.SetActive(true);
            TextPromotion.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Text.MostPopular");
        }
        else if (mPackIAP.BestValue)
        {
            ImageRibbon.gameObject.SetActive(true);
            TextPromotion.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Text.BestValue");
        }

        // A first-time pack that was already bought can't be bought again: the first Button found
        // on this object or its children is disabled.
        if ((Type == IAP.MEDIUM_PACK_1ST && Singleton<Player>.Instance.mPackIAPRecord.IsBoughtMediumPack1st) ||
            (Type == IAP.LARGE_PACK_1ST && Singleton<Player>.Instance.mPackIAPRecord.IsBoughtLargePack1st) ||
            (Type == IAP.HUGE_PACK_1ST && Singleton<Player>.Instance.mPackIAPRecord.IsBoughHugePack1st))
        {
            gameObject.GetComponentInChildren<Button>().interactable = false;
        }
    }

    public void ButtonBuy_OnClick()
    {
        MonoBehaviourSingleton<ReignIAP>.Instance.BuyPack(mPackIAP.Name, BuyPackCallback);
    }

    void BuyPackCallback(string inAppID, string receipt, bool succeeded)
    {
        try
        {
            // An index of -1 is handled the same as a failed purchase.
            int index = InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
            if (index != -1 && succeeded)
            {
                // For example, LARGE_PACK adds 175 each to hints, bombs, time pluses and
                // refreshes.
                Singleton<Player>.Instance.AmountHint += mPackIAP.AmountBonus;
                Singleton<Player>.Instance.AmountBomb += mPackIAP.AmountBonus;
                Singleton<Player>.Instance.AmountTimePlus += mPackIAP.AmountBonus;
                Singleton<Player>.Instance.AmountRefesh += mPackIAP.AmountBonus;

                // Any successful pack purchase also removes ads.
                Singleton<Player>.Instance.AdsRemoved = true;

                if (Type == IAP.MEDIUM_PACK_1ST && !Singleton<Player>.Instance.mPackIAPRecord.IsBoughtMediumPack1st)
                {
                    Singleton<Player>.Instance.mPackIAPRecord.IsBoughtMediumPack1st = true;
                }

                if (Type == IAP.LARGE_PACK_1ST && !Singleton<Player>.Instance.mPackIAPRecord.IsBoughtLargePack1st)
                {
                    Singleton<Player>.Instance.mPackIAPRecord.IsBoughtLargePack1st = true;
                }

                if (Type == IAP.HUGE_PACK_1ST && !Singleton<Player>.Instance.mPackIAPRecord.IsBoughHugePack1st)
                {
                    Singleton<Player>.Instance.mPackIAPRecord.IsBoughHugePack1st = true;
                }

                // Running Apply again after marking the record disables the buy button of a
                // first-time pack just bought.
                Apply();
                Player.Save();

                GameObject obj = ObjectPoolExtensions.Spawn(Refap.ConfirmDialog, Board.Instance.ParentTranformCanvas);
                obj.GetComponent<ConfirmDialog>().Show(null, SmartLocalization.LanguageManager.Instance.GetTextValue("Text.TransactionSuccessful"), ConfirmDialogType.Confirm, null);
            }
            else
            {
                GameObject obj = ObjectPoolExtensions.Spawn(Refap.ConfirmDialog, Board.Instance.ParentTranformCanvas);
                obj.GetComponent<ConfirmDialog>().Show(null, SmartLocalization.LanguageManager.Instance.GetTextValue("Text.TransactionFail"), ConfirmDialogType.Confirm, null);
            }
        }
        catch (Exception)
        {
            GameObject obj = ObjectPoolExtensions.Spawn(Refap.ConfirmDialog, Board.Instance.ParentTranformCanvas);
            obj.GetComponent<ConfirmDialog>().Show(null, SmartLocalization.LanguageManager.Instance.GetTextValue("Text.TransactionFail"), ConfirmDialogType.Confirm, null);
        }
    }
}
