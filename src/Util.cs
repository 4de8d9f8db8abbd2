using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class Util
{
    const string KeyUID = "UID";

    /// <summary>
    /// An id made once for this device and kept in PlayerPrefs.
    /// </summary>
    public static string UID()
    {
        if (!PlayerPrefs.HasKey(KeyUID))
        {
            PlayerPrefs.SetString(KeyUID, Guid.NewGuid().ToString("N"));
            PlayerPrefs.Save();
        }
        return PlayerPrefs.GetString(KeyUID);
    }

    public static string Md5Sum(string strToEncrypt)
    {
        byte[] hashBytes = MD5.HashData(Encoding.UTF8.GetBytes(strToEncrypt));
        StringBuilder hash = new StringBuilder();
        foreach (byte b in hashBytes)
        {
            hash.Append(b.ToString("x2"));
        }
        return hash.ToString();
    }

    /// <summary>
    /// Finds the row that starts with key in "Key=Value" rows and gives the rest of it, or an empty
    /// string when no row has it.
    /// </summary>
    public static void SplitRow(string text, string key, out string value)
    {
        value = string.Empty;
        foreach (string row in text.Split('\n'))
        {
            string line = row.Trim();
            if (line.StartsWith(key))
            {
                value = line.Substring(key.Length);
                return;
            }
        }
    }

    /// <summary>
    /// As above for a number; -1 when the row is missing or not a number.
    /// </summary>
    public static void SplitRow(string text, string key, out int value)
    {
        string strValue;
        SplitRow(text, key, out strValue);
        if (!int.TryParse(strValue, out value))
        {
            value = -1;
        }
    }

    public static bool IsIpadRes()
    {
        return Mathf.Abs((float)Screen.width / Screen.height - 4f / 3f) < 0.01f;
    }

    /// <summary>
    /// A screen closer to square than 4:3.
    /// </summary>
    public static bool IsSquareRes()
    {
        return (float)Screen.width / Screen.height < 4f / 3f - 0.01f;
    }

    public static void Quit()
    {
        Application.Quit();
    }
}
