// Stand-in for the Unity engine (UnityEngine): value types, enums and the static services (Time, Screen, Input, Application, Debug, Random, Mathf).
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0f)
        {
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f);

        public static Color white => new Color(1f, 1f, 1f);
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public enum TextAnchor
    {
        /// <summary>
        /// LowerCenter has the value 0 here; in Unity it is 7, after the three upper anchors, the
        /// three middle anchors and LowerLeft, so casts to or from int differ.
        /// </summary>
        LowerCenter
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);

        public static float Min(float a, float b) => Math.Min(a, b);

        public static float Abs(float f) => Math.Abs(f);

        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Time
    {
        public static float timeScale = 1f;

        /// <summary>Host.FrameTime scaled by timeScale, fixed at the start of the frame.</summary>
        public static float deltaTime => Host.deltaTime;
    }

    public static class Screen
    {
        public static int width => Host.screenWidth;

        public static int height => Host.screenHeight;
    }

    /// <summary>A key the host pressed is down (and up) during the next frame.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);

        /// <summary>
        /// A name that is not a KeyCode member gives false here, whereas Unity throws an
        /// ArgumentException for an unknown key name.
        /// </summary>
        public static bool GetKeyUp(string name) => Enum.TryParse(name, true, out KeyCode key) && Host.keysDown.Contains(key);
    }

    public static class Application
    {
        public static void Quit()
        {
            Host.Print("Application.Quit");
            Host.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Host.Print("OpenURL: " + url);
        }

        /// <summary>The load happens at the start of the next frame.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            Host.pendingScene = name;
            return new AsyncOperation();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print(message == null ? "Null" : message.ToString());

        /// <summary>
        /// Written as a plain Log line; Unity records it with error severity.
        /// </summary>
        public static void LogError(object message) => Log(message);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>max exclusive.</summary>
        public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
    }
}
