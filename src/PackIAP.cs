/*
 * Describes one in-app purchase pack: the constructor maps the IAP type to a bonus amount, a
 * "more" percentage, a product name and a dollar price from ReignIAP, plus promotion flags. Each
 * _1ST variant shares the name and price of its regular pack but gives more (63 vs 60, 188 vs 175,
 * 964 vs 900) and sets FirstTime.
 */
using UnityEngine;
using Reign;
using System;

public enum IAP
{
    TINY_PACK = 0,
    SMALL_PACK = 1,
    MEDIUM_PACK_1ST = 2,
    MEDIUM_PACK = 3,
    LARGE_PACK_1ST = 4,
    LARGE_PACK = 5,
    XLARGE_PACK = 6,
    HUGE_PACK_1ST = 7,
    HUGE_PACK = 8
};

public class PackIAP
{
    public IAP Type;
    /// <summary>
    /// Name is what PackIAPControl passes to BuyPack, so a first-time pack and its regular pack
    /// send the same name.
    /// </summary>
    public string Name = string.Empty;
    public string Price = string.Empty;
    public int PercentMore = 0;
    public int AmountBonus = 0;
    public bool FirstTime = false;
    public bool MostPopular = false;
    public bool BestValue = false;

    public PackIAP(IAP type)
    {
        Type = type;

        // A type with no case here keeps the field defaults: empty name and price, zero amounts
        // and all flags false.
        switch (Type)
        {
            case IAP.TINY_PACK:
                AmountBonus = 10;
                PercentMore = 0;
                Name = ReignIAP.PACK_TINY;
                // The price is "$" plus the ReignIAP price constant; no currency conversion
                // happens here.
                Price = "$" + ReignIAP.PRICE_TINY;
                break;
            case IAP.SMALL_PACK:
                AmountBonus = 26;
                PercentMore = 13;
                Name = ReignIAP.PACK_SMALL;
                Price = "$" + ReignIAP.PRICE_SMALL;
                break;
            case IAP.MEDIUM_PACK_1ST:
                AmountBonus = 63;
                PercentMore = 35;
                Name = ReignIAP.PACK_MEDIUM;
                Price = "$" + ReignIAP.PRICE_MEDIUM;
                FirstTime = true;
                break;
            case IAP.MEDIUM_PACK:
                AmountBonus = 60;
                PercentMore = 33;
                Name = ReignIAP.PACK_MEDIUM;
                Price = "$" + ReignIAP.PRICE_MEDIUM;
                break;
            case IAP.LARGE_PACK_1ST:
                AmountBonus = 188;
                PercentMore = 41;
                Name = ReignIAP.PACK_LARGE;
                Price = "$" + ReignIAP.PRICE_LARGE;
                FirstTime = true;
                break;
            case IAP.LARGE_PACK:
                AmountBonus = 175;
                PercentMore = 38;
                Name = ReignIAP.PACK_LARGE;
                Price = "$" + ReignIAP.PRICE_LARGE;
                // LARGE_PACK is the only MostPopular pack and HUGE_PACK the only BestValue one; no
                // pack sets more than one flag.
                MostPopular = true;
                break;
            case IAP.XLARGE_PACK:
                AmountBonus = 400;
                PercentMore = 44;
                Name = ReignIAP.PACK_XLARGE;
                Price = "$" + ReignIAP.PRICE_XLARGE;
                break;
            case IAP.HUGE_PACK_1ST:
                AmountBonus = 964;
                PercentMore = 60;
                Name = ReignIAP.PACK_HUGE;
                Price = "$" + ReignIAP.PRICE_HUGE;
                FirstTime = true;
                break;
            case IAP.HUGE_PACK:
                AmountBonus = 900;
                PercentMore = 56;
                Name = ReignIAP.PACK_HUGE;
                Price = "$" + ReignIAP.PRICE_HUGE;
                BestValue = true;
                break;
        }
    }
}
