/*
 * Checks the HUD by typing button names through the start and then reading open panels,
 * Time.timeScale, printed output and the Player singleton. Panel and Top find an open panel by
 * name, and YesNo tells the two-button dialog form from the single Confirm form. Reload drops the
 * Player instance so the next read builds a new one, which shows which values outlived the old
 * object. A timeScale of 0 marks a modal panel as up, and 1 marks it as closed.
 */
using System.Linq;
using Reign;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class HudTests : GameTest
{
    static Player P => Singleton<Player>.Instance;

    /// <summary>
    /// Setting the instance to null makes the next access through P build a new Player; each test
    /// has its own data folder from GameTest, so this reads what that run stored.
    /// </summary>
    static Player Reload()
    {
        Singleton<Player>.Instance = null;
        return P;
    }

    /// <summary>
    /// ScreenPrinter may list several panels with one name; the last one listed is taken, and null
    /// means none is open.
    /// </summary>
    static GameObject Panel(string name) => ScreenPrinter.OpenPanels().LastOrDefault(p => ScreenPrinter.Name(p) == name);

    static T Top<T>(string name)
    {
        GameObject panel = Panel(name);
        Assert.NotNull(panel);
        return panel.GetComponent<T>();
    }

    static bool Banner => UM_AdManager.IsBannerVisible(AdModAds.bannerId);

    /// <summary>
    /// true expects Yes and No both shown and Confirm hidden; false expects only Confirm.
    /// </summary>
    static void YesNo(ConfirmDialog d, bool yesNo)
    {
        Assert.Equal(yesNo, d.ButtonYes.gameObject.activeSelf && d.ButtonNo.gameObject.activeSelf);
        Assert.Equal(!yesNo, d.ButtonConfirm.gameObject.activeSelf);
    }

    [Fact]
    public void PauseStopsTimeAndSound()
    {
        Board board = Play();
        AudioSource audio = SoundManager.Instance.GetComponent<AudioSource>();
        // Two rounds show that the pause panel can be opened again after closing and still stops
        // time and audio.
        for (int i = 0; i < 2; i++)
        {
            Type("Pause");
            Assert.NotNull(Panel("PanelPause"));
            Assert.Equal(0f, Time.timeScale);
            Assert.True(audio.Paused);
            float left = board.TimeLevel;
            // With timeScale at 0, a second of typed waiting leaves the level timer exactly where
            // it was.
            Type("wait 1");
            Assert.Equal(left, board.TimeLevel);
            Type("Close");
            Assert.Null(Panel("PanelPause"));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(audio.Paused);
        }
    }

    [Fact]
    public void RestartAsksFirst()
    {
        Board board = Play();
        Type("Restart");
        ConfirmDialog d = Top<ConfirmDialog>("ConfirmDialog");
        Assert.Equal("Restart this level?", d.TextContent.text);
        YesNo(d, true);
        Assert.Equal(0f, Time.timeScale);
        // No must keep the same Board object and restore time; Yes below builds a new Board.
        Type("No");
        Assert.Null(Panel("ConfirmDialog"));
        Assert.Same(board, Board.Instance);
        Assert.Equal(1f, Time.timeScale);
        Type("Restart");
        Type("Yes");
        Assert.NotNull(Board.Instance);
        Assert.NotSame(board, Board.Instance);
        Assert.Null(Panel("ConfirmDialog"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HelpShowsTextAndStopsTime()
    {
        Play();
        for (int i = 0; i < 2; i++)
        {
            Type("ButtonHelp");
            Assert.StartsWith("Link two tiles of the same animal", Top<PanelHelpControl>("PanelHelp").TextHelp1.text);
            Assert.Equal(0f, Time.timeScale);
            Type("Close");
            Assert.Null(Panel("PanelHelp"));
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Fact]
    public void RateGivesHintsOnResume()
    {
        Play();
        string store = "OpenURL: https://play.google.com/store/apps/details?id=" + Define.PackageName();
        // Before any rating, resuming offers no bonus.
        Type("resume");
        Assert.Null(Panel("ConfirmBonus"));
        Type("Rate");
        ConfirmDialog d = Top<ConfirmDialog>("ConfirmDialog");
        Assert.Equal("Enjoying the game? Would you rate it on the store?", d.TextContent.text);
        YesNo(d, true);
        Type("No");
        Assert.False(Printed(store));
        Assert.Equal(RATE.NONE, P.RateStore);
        Type("Rate");
        Type("Yes");
        Assert.True(Printed(store));
        // PENDING is already stored when the store page opens, before any hints are granted.
        Assert.Equal(RATE.PENDING, Reload().RateStore);
        Type("resume");
        // The reward comes on the next resume after the store visit: 3 starting hints plus 10
        // gives the 13 checked below, and the state moves to ALREADY.
        ConfirmBonus bonus = Top<ConfirmBonus>("ConfirmBonus");
        Assert.Equal("Thank you for rating the game! Here are 10 hints.", bonus.TextContent.text);
        Assert.True(bonus.ImageHint.activeSelf);
        Assert.False(bonus.ImageBomb.activeSelf || bonus.ImageTime.activeSelf || bonus.ImageRefesh.activeSelf);
        YesNo(bonus, false);
        Type("Confirm");
        Assert.Equal("13", Board.Instance.ButtonHint.GetComponentInChildren<Text>().text);
        Player saved = Reload();
        Assert.Equal(13, saved.AmountHint);
        Assert.Equal(RATE.ALREADY, saved.RateStore);
        Type("resume");
        Assert.Null(Panel("ConfirmBonus"));
        // Once rated, Rate opens the store straight away without a dialog, so the count of store
        // lines grows by exactly one.
        int opened = Host.Printed.Count(l => l == store);
        Type("Rate");
        Assert.Null(Panel("ConfirmDialog"));
        Assert.Equal(opened + 1, Host.Printed.Count(l => l == store));
    }

    [Fact]
    public void FacebookGivesBombsOnResume()
    {
        Play();
        // Unlike Rate, Facebook opens the bonus panel at once, in its Yes and No form.
        Type("Facebook");
        ConfirmBonus bonus = Top<ConfirmBonus>("ConfirmBonus");
        Assert.Equal("Like our Facebook page and get 10 bombs!", bonus.TextContent.text);
        Assert.True(bonus.ImageBomb.activeSelf);
        Assert.False(bonus.ImageHint.activeSelf);
        YesNo(bonus, true);
        Type("Yes");
        Assert.True(Printed("OpenURL: https://www.facebook.com/examplegamespage"));
        Assert.Equal(RATE.PENDING, P.LikeFacebook);
        Type("resume");
        bonus = Top<ConfirmBonus>("ConfirmBonus");
        Assert.Equal("Thank you for liking our page! Here are 10 bombs.", bonus.TextContent.text);
        Assert.True(bonus.ImageBomb.activeSelf);
        // Confirm adds the 10 bombs to the starting 3, giving 13 on the button and in the reloaded
        // Player.
        Type("Confirm");
        Assert.Equal("13", Board.Instance.ButtonBomb.GetComponentInChildren<Text>().text);
        Player saved = Reload();
        Assert.Equal(13, saved.AmountBomb);
        Assert.Equal(RATE.ALREADY, saved.LikeFacebook);
    }

    [Fact]
    public void ShopListsNinePacks()
    {
        Play();
        // Marking the large first-time pack as bought disables its button, which is pack index 4
        // in the check i != 4 below.
        P.mPackIAPRecord.IsBoughtLargePack1st = true;
        int[] amounts = { 10, 26, 63, 60, 188, 175, 400, 964, 900 };
        int[] percents = { 0, 13, 35, 33, 41, 38, 44, 60, 56 };
        string[] prices = { "1.99", "4.99", "9.99", "9.99", "24.99", "24.99", "49.99", "99.99", "99.99" };
        string[] ribbons = { null, null, "First time only", null, "First time only", "Most popular", null, "First time only", "Best value" };
        // The shop is opened twice to show that it still lists the same nine packs after closing.
        for (int open = 0; open < 2; open++)
        {
            Type("IAPShop");
            PanelIAPShopControl shop = Top<PanelIAPShopControl>("PanelIAPShop");
            Assert.Equal("Shop", shop.TextTittle.text);
            Assert.Equal("Any purchase removes ads", shop.TextRemoveAds.text);
            Assert.Equal(0f, Time.timeScale);
            PackIAPControl[] packs = shop.GetComponentsInChildren<PackIAPControl>();
            Assert.Equal(9, packs.Length);
            for (int i = 0; i < 9; i++)
            {
                PackIAPControl p = packs[i];
                Assert.Equal((IAP)i, p.Type);
                Assert.All(new[] { p.TextAmountHint, p.TextAmountBomb, p.TextAmountTime, p.TextAmountRefesh }, t => Assert.Equal("= " + amounts[i], t.text));
                Assert.Equal(percents[i] + "% More", p.TextPercentMore.text);
                Assert.Equal("$" + prices[i], p.TextPrice.text);
                Assert.Equal(ribbons[i] != null, p.ImageRibbon.gameObject.activeSelf);
                if (ribbons[i] != null)
                {
                    Assert.Equal(ribbons[i], p.TextPromotion.text);
                }
                if (ribbons[i] == "First time only")
                {
                    Assert.Equal(Color.yellow, p.ImageRibbon.color);
                }
                Assert.Equal(i != 4, p.GetComponentInChildren<Button>().interactable);
                RectTransform rt = p.GetComponent<RectTransform>();
                Assert.Equal(504, rt.rect.width, 0.01);
                Assert.Equal(756, rt.rect.height, 0.01);
                // Packs sit side by side at a step of 672, the 504 width plus 168: pack 0 starts
                // at -3024 and pack 8 at -3024 + 5376 = 2352.
                Assert.Equal(-3024 + 672 * i, rt.offsetMin.x, 0.01);
            }
            Type("Close");
            Assert.Null(Panel("PanelIAPShop"));
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Fact]
    public void BuyPack()
    {
        Play();
        Type("IAPShop");
        // Buy 3 is the third pack, whose amount is 63; with Pays false the purchase fails and
        // nothing changes, so hints stay at the starting 3.
        Type("Buy 3");
        ConfirmDialog d = Top<ConfirmDialog>("ConfirmDialog");
        Assert.Equal("Transaction failed.", d.TextContent.text);
        YesNo(d, false);
        Assert.Equal(3, P.AmountHint);
        Assert.False(P.AdsRemoved || P.mPackIAPRecord.IsBoughtMediumPack1st);
        Type("Confirm");
        Assert.Null(Panel("ConfirmDialog"));
        InAppPurchaseManager.Pays = true;
        // With Pays true the same pack succeeds: each supply goes from 3 to 66 (3 + 63), ads are
        // removed and only the medium first-time flag is set, which also disables pack index 2.
        Type("Buy 3");
        Assert.StartsWith("Transaction successful!", Top<ConfirmDialog>("ConfirmDialog").TextContent.text);
        Assert.False(Top<PanelIAPShopControl>("PanelIAPShop").GetComponentsInChildren<PackIAPControl>()[2].GetComponentInChildren<Button>().interactable);
        Player saved = Reload();
        Assert.Equal(new[] { 66, 66, 66, 66 }, new[] { saved.AmountHint, saved.AmountBomb, saved.AmountTimePlus, saved.AmountRefesh });
        Assert.True(saved.AdsRemoved);
        Assert.True(saved.mPackIAPRecord.IsBoughtMediumPack1st);
        Assert.False(saved.mPackIAPRecord.IsBoughtLargePack1st || saved.mPackIAPRecord.IsBoughHugePack1st);
    }

    [Fact]
    public void ReignIAPCalls()
    {
        Play();
        ReignIAP iap = ReignIAP.Instance;
        // Each BuyPack result is read from the last printed line, so each check follows its call
        // directly; item 7 is not defined, while item 1 succeeds once Pays is true.
        iap.BuyPack(7);
        Assert.Equal("[MessageBox] Error: This item is not defined.", Host.Printed.Last());
        iap.BuyPack(1);
        Assert.Equal("[MessageBox] Error: Transaction failed.", Host.Printed.Last());
        InAppPurchaseManager.Pays = true;
        iap.BuyPack(1);
        Assert.Equal("[MessageBox] Transaction successful!", Host.Printed.Last());
        // After fetching, items 1 and 6 show store prices and item 7 gets the fallback text.
        iap.FetchPriceInfo();
        Assert.Equal("$1.99", iap.GetPriceInfo(1));
        Assert.Equal("$99.99", iap.GetPriceInfo(6));
        Assert.Equal("'unknown price'", iap.GetPriceInfo(7));
    }

    [Fact]
    public void ExitAsksNatively()
    {
        Play();
        // The wait lets the banner be created before Restart shows it, as AdsShowAndHide checks.
        Type("wait 1");
        Type("Restart");
        Assert.True(Banner);
        int ads = UM_AdManager.InterstitialsShown;
        // Exit shows one interstitial, then the native dialog titled Exit.
        Type("Exit");
        Assert.Equal(ads + 1, UM_AdManager.InterstitialsShown);
        Assert.Equal("Exit", MobileNativeDialog.Pending.Title);
        // Answering no keeps the game running with its board and hides the banner that the Restart
        // dialog showed.
        Type("no");
        Assert.False(Host.QuitRequested);
        Assert.False(Banner);
        Assert.NotNull(Board.Instance);
        // The back key reaches the same Exit dialog, and yes there sets the quit request.
        Type("back");
        Assert.Equal("Exit", MobileNativeDialog.Pending.Title);
        Type("yes");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void BackKeyShowsInterstitial()
    {
        Play();
        int ads = UM_AdManager.InterstitialsShown;
        Type("back");
        // One back press counts two interstitials here, one more than the Exit button alone gives
        // in ExitAsksNatively, and it plays the click sound.
        Assert.Equal(ads + 2, UM_AdManager.InterstitialsShown);
        Assert.True(Printed("[Sound] Sounds/ButtonClick"));
        Type("no");
        // With ButtonExit inactive, back shows no ad and opens no dialog.
        FindButton("ButtonExit").gameObject.SetActive(false);
        Type("back");
        Assert.Equal(ads + 2, UM_AdManager.InterstitialsShown);
        Assert.Null(MobileNativeDialog.Pending);
    }

    [Fact]
    public void AppStoreButtons()
    {
        Play();
        Type("More");
        Assert.True(Printed("OpenURL: https://play.google.com/store/apps/developer?id=ObnoTor"));
        Advertisement.VideoLoaded = false;
        // The short wait gives the Gift button a frame to pick up the video state; while no video
        // is loaded, Type reports it greyed and nothing opens.
        Type("wait 0.1");
        Assert.EndsWith("is greyed", Type("Gift"));
        Assert.Null(Panel("ConfirmDialog"));
        Advertisement.VideoLoaded = true;
        Type("wait 0.1");
        Type("Gift");
        Assert.Equal("Watch video to get 2000 coins ? ", Top<ConfirmDialog>("ConfirmDialog").TextContent.text);
        Type("Yes");
        Assert.True(Printed("[Ad] rewarded video shown"));
    }

    [Fact]
    public void CollectionPanel()
    {
        Board board = Play();
        Assert.False(HudControl.Instance.ButtonCollection.activeSelf);
        // Level 19 is set before spawning so that the panel builds its items from it.
        P.Level = 19;
        GameObject panel = ObjectPoolExtensions.Spawn(Resources.Load<GameObject>("Refaps/Component/PanelCollectionDragonBall"), board.ParentTranformCanvas);
        Host.Frame();
        Assert.Equal(0f, Time.timeScale);
        CollectionItem[] items = panel.GetComponentsInChildren<CollectionItem>();
        Assert.Equal(new[] { "1/77", "20/77", "40/77", "Unlock at level 56" }, items.Select(i => i.text.text));
        // Only the locked item is drawn black.
        Assert.Equal(new[] { false, false, false, true }, items.Select(i => i.GetComponent<Image>().color.Equals(new Color(0, 0, 0, 1))));
        Type("Close");
        // Closing deactivates the spawned panel and lets time run again.
        Assert.False(panel.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AdsShowAndHide()
    {
        Board board = Play();
        // After a second the banner exists but stays hidden until a dialog such as Restart shows
        // it; No hides it again.
        Type("wait 1");
        Assert.True(Printed("[Ad] banner " + AdModAds.bannerId + " created"));
        Assert.False(Banner);
        Type("Restart");
        Assert.True(Banner);
        Type("No");
        Assert.False(Banner);
        int ads = UM_AdManager.InterstitialsShown;
        // With ads removed, pause, close and restart show neither the banner nor an interstitial.
        P.AdsRemoved = true;
        Type("Pause");
        Type("Close");
        Type("Restart");
        Assert.False(Banner);
        Assert.Equal(ads, UM_AdManager.InterstitialsShown);
    }

    [Fact]
    public void ClickSoundFollowsSetting()
    {
        Play();
        Type("ButtonHelp");
        // Opening help makes the click sound the latest sound line; with SoundEnable off, the
        // count of sound lines does not grow.
        Assert.Equal("[Sound] Sounds/ButtonClick", Host.Printed.Last(l => l.StartsWith("[Sound]")));
        int played = Host.Printed.Count(l => l.StartsWith("[Sound]"));
        Type("Close");
        P.SoundEnable = false;
        Type("ButtonHelp");
        Assert.Equal(played, Host.Printed.Count(l => l.StartsWith("[Sound]")));
    }
}
