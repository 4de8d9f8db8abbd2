/*
 * Holds build-wide settings for the one game variant chosen by Game: difficulty, screen and grid
 * sizes, timing constants, and per-variant ad, Unity and package identifiers. HardMode is derived
 * from the GAME name, and the cell sizes and time bonus follow from HardMode. The ad ID lookups
 * take a non-empty ID stored on the Player singleton first and fall back to the per-variant table.
 * UnityGameID and BBAppID throw for variants they don't list, while IOSAppID and Win8AppID return
 * an empty string for every variant.
 */
using Reign;
using UnityEngine;

public class Define
{
    /// <summary>
    /// The single switch for the build variant; HardMode and every lookup below depend on it.
    /// </summary>
    public static readonly GAME Game = GAME.ANIMAL_EASY_ANDROID;
    public static readonly bool IsLive = false;
    public static readonly string BundleVersion = "1.0.5";
    public static readonly string SaveKey = "SaveKey";
    /// <summary>
    /// True when the enum name contains "HARD"; ANIMAL_EASY_ANDROID gives false, so renaming GAME
    /// values changes the difficulty.
    /// </summary>
    public static readonly bool HardMode = Game.ToString().Contains("HARD");
    /// <summary>
    /// Reference resolution of 1920x1080 (aspect 1.778), used by Ratio.
    /// </summary>
    public static readonly int FIX_SCREEN_W = 1920;
    public static readonly int FIX_SCREEN_H = 1080;
    /// <summary>
    /// Reference aspect divided by device aspect, evaluated once when Define's static fields are
    /// initialized. A 1280x720 screen gives 1.778 / 1.778 = 1.0, and a 2400x1080 screen gives 1.778
    /// / 2.222 = 0.8. Later resolution changes are not picked up.
    /// </summary>
    public static readonly float Ratio = (float) FIX_SCREEN_W / FIX_SCREEN_H / ((float) Screen.width / Screen.height);

    #region #define ========================================
    public static readonly int MAX_CELL_TYPE = 36;
    public static readonly int SCORE_STEP = 2;
    public static readonly int MAX_LEVEL_TYPE = 22;
    /// <summary>
    /// Hard mode uses smaller cells: 108x130 against 114x140.
    /// </summary>
    public static readonly int CELL_WIDTH = HardMode ? 108 : 114;
    public static readonly int CELL_HEIGHT = HardMode ? 130 : 140;
    /// <summary>
    /// UU and VV pair by index into four unit offsets, (0,1), (0,-1), (1,0) and (-1,0), so both
    /// arrays must keep the same length and order.
    /// </summary>
    public static readonly int[] UU = { 0, 0, 1, -1}; 
    public static readonly int[] VV = { 1, -1, 0, 0}; 
    public static readonly int BONUS_TIME_PLUS = HardMode ? 60 : 35;
    public static readonly int TIME_NOTIFY = 30;
    public static readonly int BONUS_TIME_SCORE_STEP = 5;
    public static readonly float SPEED_MOVE = 0.12f;
    #endregion ======================================#

    #region IAP ========================================
    public static string UnityGameID()
    {
        // Only the Android variants have a Unity ID; any WP8 value reaches default and throws.
        switch (Game)
        {
            case GAME.ANIMAL_HARD_ANDROID: return "UNITY_GAME_ID_ANIMAL_HARD";
            case GAME.ANIMAL_EASY_ANDROID: return "UNITY_GAME_ID_ANIMAL_EASY";
            case GAME.PET_HARD_ANDROID: return "UNITY_GAME_ID_PET_HARD";
            case GAME.PET_EASY_ANDROID: return "UNITY_GAME_ID_PET_EASY";
            case GAME.FRUIT_HARD_ANDROID: return "UNITY_GAME_ID_FRUIT_HARD";
            case GAME.FRUIT_EASY_ANDROID: return "UNITY_GAME_ID_FRUIT_EASY";
            case GAME.ALIEN_HARD_ANDROID: return "UNITY_GAME_ID_ALIEN_HARD";
            case GAME.ALIEN_EASY_ANDROID: return "UNITY_GAME_ID_ALIEN_EASY";
            case GAME.FANTANSY_HARD_ANDROID: return "UNITY_GAME_ID_FANTANSY_HARD";
            case GAME.FANTANSY_EASY_ANDROID: return "UNITY_GAME_ID_FANTANSY_EASY";
            case GAME.PIKACHU_HARD_ANDROID: return "UNITY_GAME_ID_PIKACHU_HARD";
            case GAME.PIKACHU_EASY_ANDROID: return "UNITY_GAME_ID_PIKACHU_EASY";
            case GAME.MONSTER_HARD_ANDROID: return "UNITY_GAME_ID_MONSTER_HARD";
            case GAME.MONSTER_EASY_ANDROID: return "UNITY_GAME_ID_MONSTER_EASY";

            default:
                throw new System.Exception("UnityGameID not support");
        }
    }

    public static string AdmodBannerID()
    {
        // A non-empty ID held by the Player singleton takes precedence over the table below.
        if (Singleton<Player>.Instance.AdmodBannerID != string.Empty)
            return Singleton<Player>.Instance.AdmodBannerID;

        switch (Game)
        {
            case GAME.ANIMAL_HARD_ANDROID: return "ADMOB_BANNER_ID_ANIMAL_HARD";
            case GAME.ANIMAL_EASY_ANDROID: return "ADMOB_BANNER_ID_ANIMAL_EASY";
            case GAME.PET_HARD_ANDROID: return "ADMOB_BANNER_ID_PET_HARD";
            case GAME.PET_EASY_ANDROID: return "ADMOB_BANNER_ID_PET_EASY";
            // Both fruit variants share one banner ID.
            case GAME.FRUIT_HARD_ANDROID: return "ADMOB_BANNER_ID_FRUIT";
            case GAME.FRUIT_EASY_ANDROID: return "ADMOB_BANNER_ID_FRUIT";
            case GAME.ALIEN_HARD_ANDROID: return "ADMOB_BANNER_ID_ALIEN_HARD";
            case GAME.ALIEN_EASY_ANDROID: return "ADMOB_BANNER_ID_ALIEN_EASY";
            case GAME.FANTANSY_HARD_ANDROID: return "ADMOB_BANNER_ID_FANTANSY_HARD";
            case GAME.FANTANSY_EASY_ANDROID: return "ADMOB_BANNER_ID_FANTANSY_EASY";
            // The Pikachu and Monster Android variants return an empty string rather than
            // throwing.
            case GAME.PIKACHU_HARD_ANDROID: return string.Empty;
            case GAME.PIKACHU_EASY_ANDROID: return string.Empty;
            case GAME.MONSTER_HARD_ANDROID: return string.Empty;
            case GAME.MONSTER_EASY_ANDROID: return string.Empty;


            case GAME.DRAGON_BALL_HARD_WP8: return "ADMOB_BANNER_ID_DRAGON_BALL_HARD";
            case GAME.DRAGON_BALL_EASY_WP8: return "ADMOB_BANNER_ID_DRAGON_BALL_EASY";
            case GAME.DORAEMON_HARD_WP8: return "ADMOB_BANNER_ID_DORAEMON_HARD";
            case GAME.DORAEMON_EASY_WP8: return "ADMOB_BANNER_ID_DORAEMON_EASY";
            case GAME.PIKACHU_HARD_WP8: return "ADMOB_BANNER_ID_PIKACHU_HARD_WP8";
            case GAME.PIKACHU_EASY_WP8: return "ADMOB_BANNER_ID_PIKACHU_EASY_WP8";
            default:
                throw new System.Exception("AdmodBannerID not support");
        }
    }

    public static string AdmodInterstitialID()
    {
        // Same override rule as AdmodBannerID: a non-empty Player value wins over the table.
        if (Singleton<Player>.Instance.AdmodInterstitialID != string.Empty)
            return Singleton<Player>.Instance.AdmodInterstitialID;

        switch (Game)
        {
            case GAME.ANIMAL_HARD_ANDROID: return "ADMOB_INTERSTITIAL_ID_ANIMAL_HARD";
            case GAME.ANIMAL_EASY_ANDROID: return "ADMOB_INTERSTITIAL_ID_ANIMAL_EASY";
            case GAME.PET_HARD_ANDROID: return "ADMOB_INTERSTITIAL_ID_PET_HARD";
            case GAME.PET_EASY_ANDROID: return "ADMOB_INTERSTITIAL_ID_PET_EASY";
            // Both fruit variants share one interstitial ID.
            case GAME.FRUIT_HARD_ANDROID: return "ADMOB_INTERSTITIAL_ID_FRUIT";
            case GAME.FRUIT_EASY_ANDROID: return "ADMOB_INTERSTITIAL_ID_FRUIT";
            case GAME.ALIEN_HARD_ANDROID: return "ADMOB_INTERSTITIAL_ID_ALIEN_HARD";
            case GAME.ALIEN_EASY_ANDROID: return "ADMOB_INTERSTITIAL_ID_ALIEN_EASY";
            case GAME.FANTANSY_HARD_ANDROID: return "ADMOB_INTERSTITIAL_ID_FANTANSY_HARD";
            case GAME.FANTANSY_EASY_ANDROID: return "ADMOB_INTERSTITIAL_ID_FANTANSY_EASY";
            case GAME.PIKACHU_HARD_ANDROID: return string.Empty;
            case GAME.PIKACHU_EASY_ANDROID: return string.Empty;
            case GAME.MONSTER_HARD_ANDROID: return string.Empty;
            case GAME.MONSTER_EASY_ANDROID: return string.Empty;


            case GAME.DRAGON_BALL_HARD_WP8: return "ADMOB_INTERSTITIAL_ID_DRAGON_BALL_HARD";
            case GAME.DRAGON_BALL_EASY_WP8: return "ADMOB_INTERSTITIAL_ID_DRAGON_BALL_EASY";
            case GAME.DORAEMON_HARD_WP8: return "ADMOB_INTERSTITIAL_ID_DORAEMON_HARD";
            case GAME.DORAEMON_EASY_WP8: return "ADMOB_INTERSTITIAL_ID_DORAEMON_EASY";
            case GAME.PIKACHU_HARD_WP8: return "ADMOB_INTERSTITIAL_ID_PIKACHU_HARD_WP8";
            case GAME.PIKACHU_EASY_WP8: return "ADMOB_INTERSTITIAL_ID_PIKACHU_EASY_WP8";

            default:
                throw new System.Exception("AdmodInterstitialID not support");
        }
    }
    #endregion IAP ========================================

    #region AppID ========================================
    public static string PackageName()
    {
        // The suffix comes from HardMode rather than from the case matched, so PET_HARD_ANDROID
        // yields the prefix plus "pet2.hard", and each HARD/EASY pair differs only in that suffix.
        string level = HardMode ? "hard" : "easy";
        string mcom = "com.solvizo.picachu.";

        switch (Game)
        {
            case GAME.ANIMAL_HARD_ANDROID: return mcom + "animal." + level;
            case GAME.ANIMAL_EASY_ANDROID: return mcom + "animal." + level;
            case GAME.PET_HARD_ANDROID: return mcom + "pet2." + level;
            case GAME.PET_EASY_ANDROID: return mcom + "pet2." + level;
            case GAME.FRUIT_HARD_ANDROID: return mcom + "fruit2." + level;
            case GAME.FRUIT_EASY_ANDROID: return mcom + "fruit2." + level;
            case GAME.ALIEN_HARD_ANDROID: return mcom + "alien." + level;
            case GAME.ALIEN_EASY_ANDROID: return mcom + "alien." + level;
            case GAME.FANTANSY_HARD_ANDROID: return mcom + "fantansy." + level;
            case GAME.FANTANSY_EASY_ANDROID: return mcom + "fantansy." + level;
            case GAME.PIKACHU_HARD_ANDROID: return mcom + "picachu." + level;
            case GAME.PIKACHU_EASY_ANDROID: return mcom + "picachu." + level;
            case GAME.MONSTER_HARD_ANDROID: return mcom + "monster." + level;
            case GAME.MONSTER_EASY_ANDROID: return mcom + "monster." + level;


            case GAME.DRAGON_BALL_HARD_WP8: return mcom + "dragonball." + level;
            case GAME.DRAGON_BALL_EASY_WP8: return mcom + "dragonball." + level;
            case GAME.DORAEMON_HARD_WP8: return mcom + "doraemon." + level;
            case GAME.DORAEMON_EASY_WP8: return mcom + "doraemon." + level;
            // The WP8 Pikachu variants use "pikachu.", while the Android ones use "picachu.", so
            // the two produce different package names.
            case GAME.PIKACHU_HARD_WP8: return mcom + "pikachu." + level;
            case GAME.PIKACHU_EASY_WP8: return mcom + "pikachu." + level;
            default:
                throw new System.Exception("PackageName not support");
        }
    }

    /// <summary>
    /// Every branch returns an empty string, so the result never depends on Game.
    /// </summary>
    public static string IOSAppID()
    {
        switch (Game)
        {
            case GAME.ANIMAL_HARD_ANDROID: return string.Empty;
            case GAME.ANIMAL_EASY_ANDROID: return string.Empty;
            
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Always returns an empty string, for any Game value.
    /// </summary>
    public static string Win8AppID()
    {
        switch (Game)
        {
            case GAME.ANIMAL_HARD_ANDROID: return string.Empty;
            case GAME.ANIMAL_EASY_ANDROID: return string.Empty;


            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Returns an empty string only for the two Animal variants; every other Game value throws, and
    /// this also reaches callers such as HudControl.RateStore, which builds its review request from
    /// it.
    /// </summary>
    public static string BBAppID()
    {
        switch (Game)
        {
            case GAME.ANIMAL_HARD_ANDROID: return string.Empty;
            case GAME.ANIMAL_EASY_ANDROID: return string.Empty;
            default:
                throw new System.Exception("IOSAppID not support");
        }
    }
    #endregion AppID ========================================
}

/// <summary>
/// Build variants: fourteen Android values followed by six WP8 values, where the HARD or EASY in
/// each name drives Define.HardMode.
/// </summary>
public enum GAME
{
    ANIMAL_HARD_ANDROID,
    ANIMAL_EASY_ANDROID,
    PET_HARD_ANDROID,
    PET_EASY_ANDROID,
    FRUIT_HARD_ANDROID,
    FRUIT_EASY_ANDROID,
    ALIEN_HARD_ANDROID,
    ALIEN_EASY_ANDROID,
    FANTANSY_HARD_ANDROID,
    FANTANSY_EASY_ANDROID,
    PIKACHU_HARD_ANDROID,
    PIKACHU_EASY_ANDROID,
    MONSTER_HARD_ANDROID,
    MONSTER_EASY_ANDROID,
    DRAGON_BALL_HARD_WP8,
    DRAGON_BALL_EASY_WP8,
    DORAEMON_HARD_WP8,
    DORAEMON_EASY_WP8,
    PIKACHU_HARD_WP8,
    PIKACHU_EASY_WP8
}
