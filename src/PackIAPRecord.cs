/*
 * Flags marking which first-time packs the player has already bought.
 */
using UnityEngine;

public class PackIAPRecord
{
    public bool IsBoughtMediumPack1st = false;
    public bool IsBoughtLargePack1st = false;
    public bool IsBoughHugePack1st = false;
}
