// Stand-in for the Reign plug-in (in-app purchases, message boxes, store pages): billing and the
// native UI are not rebuilt. The store knows the editor ID list, answers every purchase unpaid unless
// a test sets InAppPurchaseManager.Pays, and gives the configured prices; message boxes are printed.
using System;
using System.Globalization;
using UnityEngine;

namespace Reign
{
    public enum InAppPurchaseTypes
    {
        Consumable
    }

    public enum InAppPurchaseAPIs
    {
        MicrosoftStore,
        BlackBerryWorld,
        AppleStore,
        GooglePlay
    }

    public class InAppPurchaseID
    {
        public string ID;
        public decimal Price;
        public string CurrencySymbol;

        // The type is accepted as the game passes it; every pack is consumable.
        public InAppPurchaseID(string id, decimal price, string currencySymbol, InAppPurchaseTypes type)
        {
            ID = id;
            Price = price;
            CurrencySymbol = currencySymbol;
        }
    }

    // Only the editor list is used; the per-store settings are kept as given.
    public class InAppPurchaseDesc
    {
        public bool Testing, ClearNativeCache;
        public InAppPurchaseID[] Editor_InAppIDs;
        public InAppPurchaseAPIs WinRT_InAppPurchaseAPI, WP8_InAppPurchaseAPI, BB10_InAppPurchaseAPI;
        public InAppPurchaseAPIs iOS_InAppPurchaseAPI, Android_InAppPurchaseAPI;
        public InAppPurchaseID[] WinRT_MicrosoftStore_InAppIDs, WP8_MicrosoftStore_InAppIDs, BB10_BlackBerryWorld_InAppIDs;
        public InAppPurchaseID[] iOS_AppleStore_InAppIDs, Android_GooglePlay_InAppIDs, Android_Amazon_InAppIDs, Android_Samsung_InAppIDs;
        public string iOS_AppleStore_SharedSecretKey, Android_GooglePlay_Base64Key, Android_Samsung_ItemGroupID;
    }

    public class InAppPurchaseInfo
    {
        public string FormattedPrice;
    }

    public delegate void InAppPurchaseInitCallbackMethod(bool succeeded);
    public delegate void InAppPurchaseRestoreCallbackMethod(string inAppID, bool succeeded);
    public delegate void InAppPurchaseBuyCallbackMethod(string inAppID, string receipt, bool succeeded);
    public delegate void InAppPurchaseProductInfoCallbackMethod(InAppPurchaseInfo[] priceInfos, bool succeeded);

    public class InAppPurchaseStore
    {
        readonly InAppPurchaseID[] ids;
        int receipts;

        internal InAppPurchaseStore(InAppPurchaseID[] ids)
        {
            this.ids = ids ?? new InAppPurchaseID[0];
        }

        // No purchase is ever left pending, so there is nothing to award.
        public void AwardInterruptedPurchases(InAppPurchaseRestoreCallbackMethod callback)
        {
        }

        public int GetAppIndexForAppID(string inAppID)
        {
            return Array.FindIndex(ids, id => id.ID == inAppID);
        }

        public void Buy(string inAppID, InAppPurchaseBuyCallbackMethod callback)
        {
            bool paid = InAppPurchaseManager.Pays && GetAppIndexForAppID(inAppID) != -1;
            callback(inAppID, paid ? "receipt-" + inAppID + "-" + ++receipts : "", paid);
        }

        public void GetProductInfo(InAppPurchaseProductInfoCallbackMethod callback)
        {
            InAppPurchaseInfo[] infos = Array.ConvertAll(ids, id => new InAppPurchaseInfo
            {
                FormattedPrice = id.CurrencySymbol + id.Price.ToString("0.00", CultureInfo.InvariantCulture)
            });
            callback(infos, true);
        }
    }

    public static class InAppPurchaseManager
    {
        // Stand-in only: set by a test to make the store take payment.
        public static bool Pays;

        public static InAppPurchaseStore MainInAppAPI { get; private set; }

        public static void Init(InAppPurchaseDesc desc, InAppPurchaseInitCallbackMethod callback)
        {
            MainInAppAPI = new InAppPurchaseStore(desc.Editor_InAppIDs);
            callback(true);
        }
    }

    public static class MessageBoxManager
    {
        public static void Show(string title, string message)
        {
            Host.Print("[MessageBox] " + (string.IsNullOrEmpty(title) ? "" : title + ": ") + message);
        }
    }

    public enum MarketingStores
    {
        GooglePlay
    }

    public class MarketingDesc
    {
        public string Editor_URL, Win8_PackageFamilyName, iOS_AppID, BB10_AppID;
        public MarketingStores Android_MarketingStore;
        public string Android_GooglePlay_BundleID, Android_Amazon_BundleID;
    }

    public static class MarketingManager
    {
        // The game is an Android build: the Google Play page of its bundle id.
        public static void OpenStoreForReview(MarketingDesc desc)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + desc.Android_GooglePlay_BundleID);
        }
    }
}
