/*
 * Sets up consumable in-app purchases through the Reign library: seven pack IDs built from the
 * package name are paired by index with default prices, and one shared ID array is registered for
 * every platform store. Init must finish before buying or fetching prices. Its callback then
 * awards purchases that were interrupted earlier. Buy and product-info results land in callbacks
 * that append to StatusText and show message boxes, and a successful price fetch replaces the
 * default prices with store-formatted strings that GetPriceInfo returns.
 */
using UnityEngine;
using System;
using System.Globalization;
using Reign;

public class ReignIAP : MonoBehaviourSingleton<ReignIAP>
{
    /// <summary>
    /// Static initializers run in text order, so this prefix is set before the pack IDs below are
    /// built from it.
    /// </summary>
    static readonly string PACK_PREFIX = Define.PackageName();
    public static readonly string PACK_STARTER = PACK_PREFIX + ".starterpack";
    public static readonly string PACK_TINY = PACK_PREFIX + ".tinypack";
    public static readonly string PACK_SMALL = PACK_PREFIX + ".smallpack";
    public static readonly string PACK_MEDIUM = PACK_PREFIX + ".mediumpack";
    public static readonly string PACK_LARGE = PACK_PREFIX + ".largepack";
    public static readonly string PACK_XLARGE = PACK_PREFIX + ".xlargepack";
    public static readonly string PACK_HUGE = PACK_PREFIX + ".hugepack";
    public static readonly string PRICE_STARTER = "0.99";
    public static readonly string PRICE_TINY = "1.99";
    public static readonly string PRICE_SMALL = "4.99";
    public static readonly string PRICE_MEDIUM = "9.99";
    public static readonly string PRICE_LARGE = "24.99";
    public static readonly string PRICE_XLARGE = "49.99";
    public static readonly string PRICE_HUGE = "99.99";
    /// <summary>
    /// PackIAPs and ItemPrices are parallel arrays: index i names a pack and its price, and BuyPack
    /// and GetPriceInfo use that index.
    /// </summary>
    string[] PackIAPs = new string[] { PACK_STARTER, PACK_TINY, PACK_SMALL, PACK_MEDIUM, PACK_LARGE, PACK_XLARGE, PACK_HUGE };
    string[] ItemPrices = new string[] { PRICE_STARTER, PRICE_TINY, PRICE_SMALL, PRICE_MEDIUM, PRICE_LARGE, PRICE_XLARGE, PRICE_HUGE };
    /// <summary>
    /// Collects a running log of init, buy and price results; each new operation clears or resets
    /// it first.
    /// </summary>
    private string StatusText = string.Empty;

    public void Start()
    {
        // Starting the object triggers Init, so the purchase system is registered without an
        // explicit call.
        Init();
    }

    #region IAP Method

    /// <summary>
    /// Init IAP
    /// </summary>
    public void Init()
    {
        InAppPurchaseID[] iapIDs = new InAppPurchaseID[PackIAPs.Length];
        for (int i = 0; i < PackIAPs.Length; i++)
        {
            decimal price;
            // Invariant culture keeps "4.99" parsing as 4.99 on devices whose locale uses a comma
            // decimal separator; if parsing fails, price stays 0.
            decimal.TryParse(ItemPrices[i], NumberStyles.Number, CultureInfo.InvariantCulture, out price);
            iapIDs[i] = new InAppPurchaseID(PackIAPs[i], price, "$", InAppPurchaseTypes.Consumable);
        }

        // Init is asynchronous; InitCallback receives whether it worked.
        InAppPurchaseManager.Init(new InAppPurchaseDesc
        {
            Testing = false,

            ClearNativeCache = true,

            Editor_InAppIDs = iapIDs,

            WinRT_InAppPurchaseAPI = InAppPurchaseAPIs.MicrosoftStore,
            WinRT_MicrosoftStore_InAppIDs = iapIDs,

            WP8_InAppPurchaseAPI = InAppPurchaseAPIs.MicrosoftStore,
            WP8_MicrosoftStore_InAppIDs = iapIDs,

            BB10_InAppPurchaseAPI = InAppPurchaseAPIs.BlackBerryWorld,
            BB10_BlackBerryWorld_InAppIDs = iapIDs,

            iOS_InAppPurchaseAPI = InAppPurchaseAPIs.AppleStore,
            iOS_AppleStore_InAppIDs = iapIDs,
            iOS_AppleStore_SharedSecretKey = "YOUR_APPLE_SHARED_SECRET",

            Android_InAppPurchaseAPI = InAppPurchaseAPIs.GooglePlay,
            Android_GooglePlay_InAppIDs = iapIDs,
            Android_GooglePlay_Base64Key = "YOUR_GOOGLE_PLAY_BASE64_KEY",
            Android_Amazon_InAppIDs = iapIDs,
            Android_Samsung_InAppIDs = iapIDs,
            Android_Samsung_ItemGroupID = ""

        }, InitCallback);
    }
    /// <summary>
    /// Callback of Init(), handle interrupted buy and restore
    /// </summary>
    /// <param name="succeeded"></param>
    private void InitCallback(bool succeeded)
    {
        // Assigns rather than appends, so any earlier log is dropped once init reports.
        StatusText = "Init: " + succeeded + Environment.NewLine + Environment.NewLine;

        // Asks the store API to replay purchases that did not complete earlier, with each result
        // passed to AwardInterruptedPurchases.
        InAppPurchaseManager.MainInAppAPI.AwardInterruptedPurchases(AwardInterruptedPurchases);
    }
    /// <summary>
    /// Callback for interputed result of buy and restore
    /// </summary>
    /// <param name="inAppID"></param>
    /// <param name="succeeded"></param>
    private void AwardInterruptedPurchases(string inAppID, bool succeeded)
    {
        // Index lookup returns -1 for IDs not registered in Init, and those results are skipped
        // without logging.
        int IAPIndex = InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
        if (IAPIndex != -1)
        {
            StatusText += "Interrupted Restore Status: " + inAppID + ": " + succeeded + " Index: " + IAPIndex;
            StatusText += Environment.NewLine + Environment.NewLine;
        }
    }
    /// <summary>
    /// Buy Pack, make sure ReignIAP.Inst.Init(); called
    /// </summary>
    /// <param name="idx">Index in array PackIAPs, use to identify package</param>

    public void BuyPack(int idx = 0)
    {
        StatusText = string.Empty;
        // Only the upper bound is checked: with seven packs, idx 7 or more shows an error box
        // instead of calling the store.
        if (idx < PackIAPs.Length)
            InAppPurchaseManager.MainInAppAPI.Buy(PackIAPs[idx], BuyPackCallback);
        else
            MessageBoxManager.Show("Error", "This item is not defined.");
    }
    /// <summary>
    /// Buy a specific Item with a specific callback, use for non-constant InAppId
    /// </summary>
    /// <param name="name"></param>
    /// <param name="buyCallback"></param>
    public void BuyPack(string name, InAppPurchaseBuyCallbackMethod buyCallback)
    {
        // The name is passed straight to the store without checking it against PackIAPs, and the
        // caller's callback handles the result.
        InAppPurchaseManager.MainInAppAPI.Buy(name, buyCallback);
    }
    /// <summary>
    /// Callback for function BuyPack
    /// </summary>
    /// <param name="inAppID"></param>
    /// <param name="receipt"></param>
    /// <param name="succeeded"></param>
    private void BuyPackCallback(string inAppID, string receipt, bool succeeded)
    {
        // Any exception while handling the result is reported to the user as a generic failed
        // transaction.
        try
        {
            int idx = InAppPurchaseManager.MainInAppAPI.GetAppIndexForAppID(inAppID);
            if (idx != -1)
            {
                StatusText += "Buy Status: " + inAppID + ": " + succeeded + " Index: " + idx;
                // The receipt is logged only when it is non-null and non-empty.
                if (receipt != null && receipt != string.Empty)
                {
                    StatusText += Environment.NewLine + Environment.NewLine;
                    StatusText += receipt;
                }
                if (succeeded)
                    MessageBoxManager.Show(string.Empty, "Transaction successful!");
                else
                    MessageBoxManager.Show("Error", "Transaction failed.");
            }
            else
            {
                // The store reported an ID this class did not register, so the purchase is treated
                // as failed.
                StatusText += "Failed: " + inAppID + Environment.NewLine;
                MessageBoxManager.Show("Error no item found", "Transaction failed.");
            }
        }
        catch (Exception)
        {
            MessageBoxManager.Show("Unkown Exception", "Transaction failed.");
        }
    }

    /// <summary>
    /// Fetch product info, only call when you need item's info
    /// </summary>
    public void FetchPriceInfo()
    {
        StatusText = string.Empty;
        // Results arrive asynchronously in productInfoCallback.
        InAppPurchaseManager.MainInAppAPI.GetProductInfo(productInfoCallback);
    }

    /// <summary>
    /// Callback for product info
    /// </summary>
    /// <param name="priceInfos"></param>
    /// <param name="succeeded"></param>
    private void productInfoCallback(InAppPurchaseInfo[] priceInfos, bool succeeded)
    {
        if (succeeded)
        {
            StatusText = string.Empty;
            // The loop stops at the shorter of the two arrays; entry i of the store result
            // replaces the price of pack i by position.
            for (int i = 0; i < ItemPrices.Length && i < priceInfos.Length; i++)
            {
                // After this, GetPriceInfo returns the store's own formatted price string instead
                // of the default dollar figure.
                ItemPrices[i] = priceInfos[i].FormattedPrice;
            }
        }
        else
        {
            // On failure the previous prices are kept.
            StatusText += "Get Price Info Failed!";
        }
    }
    /// <summary>
    /// Function to get price of item
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    public string GetPriceInfo(int idx)
    {
        // Indices past the end fall through to the placeholder text below.
        if (idx < ItemPrices.Length)
        {
            return ItemPrices[idx];
        }
        return "'unknown price'";
    }

    #endregion
}
