using UnityEngine;

public class DebugLog
{
    /// <summary>
    /// Logs only in builds that are not live.
    /// </summary>
    public static void Log(string message)
    {
        if (!Define.IsLive)
        {
            Debug.Log(message);
        }
    }
}
