// Stand-in for the game's web server and the outside sites it calls: the game portal (addscore, getrank,
// getinfo, promotion icons), the geo-IP site (/json/) and the connectivity sites (/). Requests arrive in
// proxy form (http_proxy points at this app); routing is by path only, whatever the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class PortalApp
{
    const string SecretKey = "YOUR_SECRET_KEY";

    public static void Main(string[] args)
    {
        int i = Array.IndexOf(args, "--urls");
        Create(i >= 0 && i + 1 < args.Length ? args[i + 1] : "http://127.0.0.1:5080").Run();
    }

    public static WebApplication Create(string url)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.UseUrls(url);
        WebApplication app = builder.Build();
        var levels = new Dictionary<(string Table, string Uid), int>();

        app.MapGet("/portal/pikachu/addscore.php", (HttpRequest r) =>
        {
            string uid = Q(r, "UID"), level = Q(r, "Level"), table = Q(r, "Table");
            if (Q(r, "Hash") != Md5(uid + Q(r, "Name") + level + Q(r, "Reset") + table + SecretKey))
                return Results.Text("Invalid hash", "text/plain", null, 403);
            if (!int.TryParse(level, out int value))
                return Results.Text("Invalid level", "text/plain", null, 400);
            lock (levels)
                levels[(table, uid)] = value;
            return Results.Text("OK", "text/plain");
        });
        app.MapGet("/portal/pikachu/getrank.php", (HttpRequest r) =>
        {
            string uid = Q(r, "UID"), table = Q(r, "Table");
            if (Q(r, "Hash") != Md5(uid + table + SecretKey))
                return Results.Text("Invalid hash", "text/plain", null, 403);
            lock (levels)
            {
                int mine = levels.GetValueOrDefault((table, uid));
                return Results.Text((1 + levels.Count(e => e.Key.Table == table && e.Value > mine)).ToString(CultureInfo.InvariantCulture), "text/plain");
            }
        });
        app.MapGet("/portal/pikachu/getinfo.php", () =>
            Results.Text(string.Join("\n", File.ReadLines(Path.Combine(AppContext.BaseDirectory, "settings.txt")).Where(l => !l.StartsWith('#'))) + "\n", "text/plain"));
        // A blank placeholder: the game's texture reads no pixels, any body makes one.
        app.MapGet("/portal/icons/{name}", (string name) => Results.Bytes(new byte[1], "image/png"));
        app.MapGet("/json/", () => Results.Json(new Dictionary<string, string> { ["country_name"] = Region() }));
        app.MapGet("/", () => Results.Text("OK", "text/plain"));
        return app;
    }

    static string Q(HttpRequest r, string key) => r.Query[key].ToString();

    static string Md5(string text) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));

    // The machine's region; without one (invariant culture or globalization) the country of LC_ALL/LANG
    // (en_US.UTF-8 -> US), else the United States; its code stands for the name when ICU cannot name it.
    static string Region()
    {
        RegionInfo region = RegionInfo.CurrentRegion;
        if (region.TwoLetterISORegionName != "IV")
            return region.EnglishName;
        string lang = Environment.GetEnvironmentVariable("LC_ALL");
        if (string.IsNullOrEmpty(lang))
            lang = Environment.GetEnvironmentVariable("LANG") ?? "";
        int at = lang.IndexOf('_');
        string code = at >= 0 && lang.Length >= at + 3 ? lang.Substring(at + 1, 2).ToUpperInvariant() : "US";
        try
        {
            return new RegionInfo(code).EnglishName;
        }
        catch (ArgumentException)
        {
            return code == "US" ? "United States" : code;
        }
    }
}
