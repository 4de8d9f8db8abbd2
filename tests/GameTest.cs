/*
 * Gives each test a fresh game run. The constructor points GAME_DATA_DIR at a new temporary folder
 * and sends HttpClient and WebRequest traffic through a proxy at the portal server. It then resets
 * Host and the Player singleton, fixes the purchase, video and native dialog answers, and
 * registers the Gameplay scene. Dispose resets the same shared state and deletes the folder. Host,
 * the proxies and these flags are static, so the assembly attribute turns off parallel tests to
 * keep one run from seeing another's state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using Reign;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new run of the game: its own data folder, a fresh engine, the Gameplay
/// scene the start builds, and the portal stand-in reached through the proxy.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Initialized once per test process, so every test shares one portal server and its address.
    /// </summary>
    protected static readonly string PortalUrl = StartPortal();
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "tiles-" + Guid.NewGuid().ToString("N"));

    static string StartPortal()
    {
        // Port 0 lets the system choose a free port; the listener is started only to learn that
        // number and is stopped again so the portal can take the port.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        PortalApp.Create(url).StartAsync().GetAwaiter().GetResult();
        return url;
    }

    protected static void UseProxy(string url)
    {
        HttpClient.DefaultProxy = new WebProxy(url);
        WebRequest.DefaultWebProxy = new WebProxy(url);
    }

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        UseProxy(PortalUrl);
        Host.Reset();
        Singleton<Player>.Instance = null;
        InAppPurchaseManager.Pays = false;
        Advertisement.VideoLoaded = true;
        MobileNativeDialog.Answer(MNDialogResult.NO);
        GameplayScene.Register();
    }

    /// <summary>Loads the Gameplay scene and runs until the level has started.</summary>
    internal Board Play()
    {
        Host.LoadScene("Gameplay");
        Host.RunSeconds(0.1f);
        return Board.Instance;
    }

    /// <summary>Types one line into the start, as a user would.</summary>
    protected static string Type(string line)
    {
        return Program.Input(line);
    }

    protected static Button FindButton(string name)
    {
        // LastOrDefault returns the last match in the order of Host.Roots and their children, or
        // null when no button has that name.
        return Host.Roots.SelectMany(r => r.GetComponentsInChildren<Button>()).LastOrDefault(b => b.gameObject.name == name);
    }

    protected static T Open<T>() where T : Component
    {
        return Host.Roots.SelectMany(r => r.GetComponentsInChildren<T>()).LastOrDefault();
    }

    protected static T Field<T>(object target, string name)
    {
        // GetField returns null for an unknown name, so a misspelled field ends in a
        // NullReferenceException here; a wrong T fails the cast.
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    internal static int[,] Cells(Board board)
    {
        return Field<int[,]>(board, "Cells");
    }

    protected static bool Printed(string text)
    {
        return Host.Printed.Any(l => l.Contains(text));
    }

    public void Dispose()
    {
        Host.Reset();
        Singleton<Player>.Instance = null;
        if (Directory.Exists(DataDir))
        {
            // Deleting recursively removes whatever the run saved, so the next test starts without
            // saved player data.
            Directory.Delete(DataDir, true);
        }
    }
}
