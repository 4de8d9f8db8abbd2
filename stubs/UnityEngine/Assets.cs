// Stand-in for the Unity engine (UnityEngine): assets (Sprite, Texture2D, AudioClip, TextAsset), Resources, AudioSource, Animator and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
    }

    /// <summary>A blank placeholder for a downloaded image.</summary>
    public class Texture2D : Object
    {
        public int width { get; }

        public int height { get; }
    }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>GameObject: the prefab the host registered under path. Sprite, AudioClip: a blank
        /// placeholder named by the path (missing art). TextAsset: the file Resources/path.* beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return Host.prefabs.TryGetValue(path, out GameObject prefab) ? (T)(Object)prefab : null;
            if (typeof(T) == typeof(TextAsset))
            {
                string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                string folder = Path.GetDirectoryName(full);
                string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*") : new string[0];
                return files.Length == 0 ? null : (T)(Object)new TextAsset { name = Path.GetFileName(full), text = File.ReadAllText(files[0]) };
            }
            if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(AudioClip))
                return null;
            string key = typeof(T).Name + ":" + path;
            if (!Host.placeholders.TryGetValue(key, out Object placeholder))
            {
                placeholder = (Object)Activator.CreateInstance(typeof(T));
                placeholder.name = path;
                Host.placeholders[key] = placeholder;
            }
            return (T)placeholder;
        }
    }

    public class AudioSource : Component
    {
        /// <summary>Stand-in only.</summary>
        public bool Paused { get; private set; }

        /// <summary>Printed, as the ad and dialog stand-ins print.</summary>
        public void PlayOneShot(AudioClip clip) => Host.Print("[Sound] " + clip.name);

        public void Pause() => Paused = true;

        public void UnPause() => Paused = false;
    }

    /// <summary>States are defined by the host (AddState) with a length in scaled seconds and, like an
    /// animation event, a method sent to the object's scripts at the end.</summary>
    public class Animator : Component
    {
        Dictionary<string, (float length, string endMethod)> states = new Dictionary<string, (float, string)>();
        float elapsed;

        /// <summary>Stand-in only: the last state played; null after a disable.</summary>
        public string State { get; private set; }

        /// <summary>Stand-in only.</summary>
        public bool IsPlaying { get; private set; }

        /// <summary>Stand-in only.</summary>
        public void AddState(string name, float length, string endMethod = null) => states[name] = (length, endMethod);

        /// <summary>An undefined state is set and plays with no end.</summary>
        public void Play(string stateName)
        {
            State = stateName;
            IsPlaying = true;
            elapsed = 0f;
        }

        internal void Advance(float deltaTime)
        {
            if (!IsPlaying || State == null || !states.TryGetValue(State, out var state))
                return;
            elapsed += deltaTime;
            if (elapsed + 1e-5f < state.length)
                return;
            IsPlaying = false;
            if (state.endMethod == null)
                return;
            bool received = false;
            foreach (Component c in gameObject.components.ToArray())
            {
                MethodInfo m = c is MonoBehaviour ? Host.FindMethod(c.GetType(), state.endMethod, 0) : null;
                if (m != null)
                {
                    received = true;
                    Host.Call(c, m, null);
                }
            }
            if (!received)
                Debug.LogError("AnimationEvent '" + state.endMethod + "' on state '" + State + "' has no receiver!");
        }

        internal void ResetState()
        {
            State = null;
            IsPlaying = false;
            elapsed = 0f;
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map) => states = new Dictionary<string, (float, string)>(((Animator)source).states);
    }

    /// <summary>The GET is done in the constructor (through HttpClient, so http_proxy applies); a
    /// coroutine that yields it resumes the next frame.</summary>
    public class WWW
    {
        public WWW(string url)
        {
            try
            {
                using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                using HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                byte[] body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    return;
                }
                text = Encoding.UTF8.GetString(body);
                if (body.Length > 0)
                    texture = new Texture2D { name = url };
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string text { get; } = "";

        /// <summary>null on success; the status or the exception's message otherwise.</summary>
        public string error { get; }

        public Texture2D texture { get; }
    }
}
