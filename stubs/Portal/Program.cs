// Stand-in for the game's web server and the outside sites it calls: the game portal (addscore, getrank,
// getinfo, promotion icons), the geo-IP site (/json/) and the connectivity sites (/). Requests arrive in
// proxy form (http_proxy points at this app); routing is by path only, whatever the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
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
        app.MapGet("/portal/icons/{name}", (string name) => Results.Bytes(BlankIcon.Value, "image/png"));
        app.MapGet("/json/", () =>
        {
            (string name, string code) = Region();
            return Results.Json(new Dictionary<string, string> { ["country_name"] = name, ["country_code"] = code });
        });
        app.MapGet("/", () => Results.Text("OK", "text/plain"));
        return app;
    }

    static string Q(HttpRequest r, string key) => r.Query[key].ToString();

    static string Md5(string text) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));

    // The machine's region; without one (invariant culture or globalization) the country of LC_ALL/LANG
    // (en_US.UTF-8 -> US), else the United States; its code stands for the name when ICU cannot name it.
    static (string Name, string Code) Region()
    {
        RegionInfo region = RegionInfo.CurrentRegion;
        if (region.TwoLetterISORegionName != "IV")
            return (region.EnglishName, region.TwoLetterISORegionName);
        string lang = Environment.GetEnvironmentVariable("LC_ALL");
        if (string.IsNullOrEmpty(lang))
            lang = Environment.GetEnvironmentVariable("LANG") ?? "";
        int at = lang.IndexOf('_');
        string code = at >= 0 && lang.Length >= at + 3 ? lang.Substring(at + 1, 2).ToUpperInvariant() : "US";
        try
        {
            return (new RegionInfo(code).EnglishName, code);
        }
        catch (ArgumentException)
        {
            return (code == "US" ? "United States" : code, code);
        }
    }

    // A 512x512 fully transparent RGBA PNG: signature, IHDR, one IDAT of zlib-deflated empty scanlines, IEND.
    static readonly Lazy<byte[]> BlankIcon = new Lazy<byte[]>(() =>
    {
        const int size = 512;
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        byte[] header = new byte[13];
        BigEndian(header, 0, size);
        BigEndian(header, 4, size);
        header[8] = 8;
        header[9] = 6;
        Chunk(png, "IHDR", header);
        var data = new MemoryStream();
        using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
            z.Write(new byte[size * (1 + size * 4)]);
        Chunk(png, "IDAT", data.ToArray());
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    });

    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] chunk = new byte[data.Length + 12];
        BigEndian(chunk, 0, data.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
        data.CopyTo(chunk, 8);
        uint crc = 0xFFFFFFFF;
        for (int i = 4; i < chunk.Length - 4; i++)
        {
            crc ^= chunk[i];
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
        BigEndian(chunk, chunk.Length - 4, (int)~crc);
        s.Write(chunk);
    }

    static void BigEndian(byte[] b, int at, int v)
    {
        b[at] = (byte)(v >> 24);
        b[at + 1] = (byte)(v >> 16);
        b[at + 2] = (byte)(v >> 8);
        b[at + 3] = (byte)v;
    }
}
