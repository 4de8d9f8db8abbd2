using UnityEngine;

/// <summary>
/// What the game keeps between runs. Save writes the public fields to PlayerPrefs under
/// Define.SaveKey, and a new Player reads them back.
/// </summary>
public class Player : Singleton<Player>
{
    public int Level = 1;
    public int ScoreTotal = 0;
    public int BASE_TIME = 600;
    public int AmountHint = 3;
    public int AmountBomb = 3;
    public int AmountTimePlus = 3;
    public int AmountRefesh = 3;
    public bool SoundEnable = true;
    public bool AdsRemoved = false;
    public RATE RateStore = RATE.NONE;
    public RATE LikeFacebook = RATE.NONE;
    public string AdmodBannerID = string.Empty;
    public string AdmodInterstitialID = string.Empty;
    public string Country = string.Empty;
    public PackIAPRecord mPackIAPRecord = new PackIAPRecord();

    public Player()
    {
        if (PlayerPrefs.HasKey(Define.SaveKey))
        {
            JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(Define.SaveKey), this);
        }
    }

    public static void Save()
    {
        PlayerPrefs.SetString(Define.SaveKey, JsonUtility.ToJson(Instance));
        PlayerPrefs.Save();
    }

    public void SetCountry(string country)
    {
        Country = country;
        Save();
    }
}

/// <summary>
/// NONE: not asked yet, PENDING: the page was opened and the bonus waits for the return to the
/// game, ALREADY: done.
/// </summary>
public enum RATE
{
    NONE,
    PENDING,
    ALREADY
}
