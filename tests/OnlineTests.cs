/*
 * Checks the game's online features against the live score portal: server-driven settings, country
 * detection, score submission, rank lookup and the exit panel with its promotion list. Helpers
 * fetch portal pages synchronously and read getinfo's key=value rows, so each assertion compares
 * game state with what the server answers at test time. Info resets preferences, the Player
 * singleton and the promotion lists, then runs GetInfo for one frame, so tests that call it start
 * from defaults. NoServer points all traffic at a closed port to check the offline fallbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : GameTest
{
    /// <summary>
    /// Script names and query strings are appended to this directly, so it must end with a slash.
    /// </summary>
    const string Portal = "http://games.example/portal/pikachu/";
    const string Secret = "YOUR_SECRET_KEY";

    /// <summary>
    /// Blocks on Result to keep tests synchronous; a 403 comes back as a status code rather than an
    /// exception, which WinSendsScore relies on.
    /// </summary>
    static HttpResponseMessage Get(string url) => new HttpClient().GetAsync(url).Result;

    static string Text(string url) => Get(url).Content.ReadAsStringAsync().Result;

    /// <summary>A getinfo row as the portal answers it.</summary>
    static string Row(string key) => Text(Portal + "getinfo.php").Split('\n').First(l => l.StartsWith(key + "=")).Substring(key.Length + 1).Trim();

    /// <summary>
    /// Signs the request with Util.Md5Sum over UID, table name and secret; two UIDs holding the
    /// same score row get identical text back.
    /// </summary>
    static string Rank(string uid) => Text(Portal + "getrank.php?UID=" + uid + "&Table=score&Hash=" + Util.Md5Sum(uid + "score" + Secret));

    /// <summary>
    /// Expected starting level time: BASE_TIME minus 3 per level in hard mode or 1 otherwise,
    /// floored at five sixths of BASE_TIME; with BASE_TIME 600, easy level 10 gives max(500, 590) =
    /// 590, hard level 200 gives 500.
    /// </summary>
    static int Full()
    {
        Player p = Player.Instance;
        return Mathf.Max(p.BASE_TIME * 5 / 6, p.BASE_TIME - p.Level * (Define.HardMode ? 3 : 1));
    }

    /// <summary>After the start (which may ask once per process): default settings, empty lists, then GetInfo to its request's answer.</summary>
    void Info()
    {
        Play();
        // With preferences wiped and the singleton dropped, the next Player.Instance rebuilds from
        // defaults, so later values can only come from GetInfo.
        PlayerPrefs.DeleteAll();
        Singleton<Player>.Instance = null;
        PromotionGame.ListUrlStoreGamePromotion.Clear();
        PromotionGame.ListSpriteGamePromotion.Clear();
        OnlineController.Instance.StartCoroutine(OnlineController.Instance.GetInfo());
        Host.Frame();
    }

    [Fact]
    public void ServerSettings()
    {
        Info();
        // Copies the sprites present right after GetInfo; their count already matches the icon
        // URLs, yet after one more frame none of them may remain in the list.
        List<Sprite> blank = PromotionGame.ListSpriteGamePromotion.ToList();
        Host.Frame();
        Assert.Equal(Row("AdmodBannerID"), Define.AdmodBannerID());
        Assert.Equal(Row("AdmodInterstitialID"), Define.AdmodInterstitialID());
        Assert.Equal(Row("ListUrlStoreGamePromotion").Split('|'), PromotionGame.ListUrlStoreGamePromotion);
        Assert.Equal(Row("ListUrlIconGamePromotion").Split('|').Length, blank.Count);
        Assert.Empty(blank.Intersect(PromotionGame.ListSpriteGamePromotion));
        // A fresh Player must still show the server's base time and banner ID, so those values
        // outlive the old instance.
        Singleton<Player>.Instance = null;
        Assert.Equal(int.Parse(Row(Define.HardMode ? "BaseTimeHard" : "BaseTimeEasy")), Player.Instance.BASE_TIME);
        Assert.Equal(Row("AdmodBannerID"), Player.Instance.AdmodBannerID);
        int full = Full();
        Assert.Equal(full, Field<int>(Play(), "TIME_LEVEL"));
    }

    [Fact]
    public void Country()
    {
        Info();
        OnlineController.Instance.StartCoroutine(OnlineUtil.DetectCountry());
        Host.Frame();
        Singleton<Player>.Instance = null;
        // The expected name is read from a public geolocation JSON service at test time, not fixed
        // in the test.
        string name = JsonDocument.Parse(Text("http://freegeoip.net/json/")).RootElement.GetProperty("country_name").GetString();
        Assert.Equal(name, Player.Instance.Country);
    }

    [Fact]
    public void ConnectionKeepsTime()
    {
        int full = Full();
        Board board = Play();
        Assert.Null(Open<ConfirmDialog>());
        Assert.Equal(full, Field<int>(board, "TIME_LEVEL"));
        // TimeLevel counts down from the full value, so up to 0.2 seconds may already be gone.
        Assert.InRange(board.TimeLevel, full - 0.2f, full);
    }

    [Fact]
    public void NoServer()
    {
        // Port 0 lets the OS pick a free port; stopping the listener once the port is read leaves
        // a port that refuses connections, so every request through the proxy fails.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        UseProxy("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
        closed.Stop();
        // Offline play gets three quarters of the full time, e.g. 500 becomes 375, and opens the
        // hard-mode confirm dialog.
        int cut = Full() * 3 / 4;
        Board board = Play();
        Assert.Equal(LanguageManager.Instance.GetTextValue("Text.ActiveHardMode"), Open<ConfirmDialog>().TextContent.text);
        Assert.Equal(cut, Field<int>(board, "TIME_LEVEL"));
        Assert.InRange(board.TimeLevel, cut - 0.1f, cut);
        Info();
        OnlineController.Instance.StartCoroutine(OnlineUtil.DetectCountry());
        Host.Frame();
        Assert.True(Printed("There was an error"));
        Assert.Equal(600, Player.Instance.BASE_TIME);
        // Concatenating the three strings checks in one assertion that all stay empty when the
        // portal cannot be reached.
        Assert.Equal("", Player.Instance.AdmodBannerID + Player.Instance.AdmodInterstitialID + Player.Instance.Country);
        Assert.Empty(PromotionGame.ListUrlStoreGamePromotion);
    }

    [Fact]
    public void WinSendsScore()
    {
        const int level = 5000000;
        // A fresh UID each run makes the probe's score row new.
        string probe = "probe" + Guid.NewGuid().ToString("N");
        string add = Portal + "addscore.php?UID=" + probe + "&Name=&Level=" + level + "&Reset=False&Table=score&Hash=";
        // A wrong hash must be refused, and the MD5 of UID, level, reset flag, table and secret
        // accepted, before the game's own submission is compared.
        Assert.Equal(HttpStatusCode.Forbidden, Get(add + "bad").StatusCode);
        Assert.Equal(HttpStatusCode.OK, Get(add + Util.Md5Sum(probe + level + "Falsescore" + Secret)).StatusCode);
        Board board = Play();
        // One level below the probe, so winning this board takes the player to exactly the probe's
        // level.
        Player.Instance.Level = level - 1;
        board.PlusScore();
        foreach (PikachuControl pc in Field<List<PikachuControl>>(board, "ListPikachu").ToList())
        {
            board.TriggerBombDone(pc);
        }
        Assert.NotNull(Open<PanelWinControl>());
        Type("Next");
        Assert.Equal(level, Player.Instance.Level);
        Assert.False(Printed("There was an error"));
        // Same rank as the probe at that level: the portal holds exactly that level for this UID.
        Assert.Equal(Rank(probe), Rank(Util.UID()));
    }

    [Fact]
    public void RankingPanel()
    {
        // Two data directories act as two players, with levels 7000001 and 7000000.
        string other = DataDir + "-b";
        Play();
        int[] ranks = new int[2];
        for (int i = 0; i < 4; i++)
        {
            // Even steps use the original directory and odd steps the other one, so steps 0 and 2
            // are the first player and steps 1 and 3 the second.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", i % 2 == 0 ? DataDir : other);
            if (i < 2)
            {
                Singleton<Player>.Instance = null;
                Player.Instance.Level = 7000001 - i;
                OnlineController.Instance.StartCoroutine(OnlineController.Instance.AddScore());
                continue;
            }
            Type("Ranking");
            ranks[i - 2] = int.Parse(Open<PanelRankingControl>().TextRank.text);
            Type("Close");
        }
        Directory.Delete(other, true);
        // The lower level must rank exactly one place behind.
        Assert.Equal(ranks[0] + 1, ranks[1]);
    }

    [Fact]
    public void ExitPanel()
    {
        Info();
        Host.Frame();
        Type("open PanelExit");
        PanelExitControl panel = Open<PanelExitControl>();
        Assert.Equal(0f, Time.timeScale);
        PromotionGame[] items = panel.GetComponentsInChildren<PromotionGame>();
        Assert.Equal(Row("ListUrlStoreGamePromotion").Split('|'), items.Select(p => p.urlStore));
        Assert.Equal(PromotionGame.ListSpriteGamePromotion, items.Select(p => p.image.sprite));
        // Button 2 is the second promotion, so its URL is that of items[1].
        Type("ButtonPromotion 2");
        Assert.True(Printed("OpenURL: " + items[1].urlStore));
        Type("Cancel");
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Type("open PanelExit");
        // Reopening shows the same panel instance without adding promotion items again.
        Assert.Same(panel, Open<PanelExitControl>());
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(items.Length, panel.GetComponentsInChildren<PromotionGame>().Length);
        Type("Exit");
        Assert.True(Host.QuitRequested);
    }
}
