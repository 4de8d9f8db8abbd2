// Stand-in for the Unity engine (UnityEngine): PlayerPrefs (a JSON file) and JsonUtility (on System.Text.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>Kept in PlayerPrefs.json in the folder named by GAME_DATA_DIR (read on every access),
    /// by default LocalApplicationData/TileGame; written on each set.</summary>
    public static class PlayerPrefs
    {
        static string FilePath
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TileGame");
                return Path.Combine(folder, "PlayerPrefs.json");
            }
        }

        static Dictionary<string, string> Read()
        {
            string file = FilePath;
            return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        static void Write(Dictionary<string, string> prefs)
        {
            string file = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }

        public static string GetString(string key, string defaultValue = "") => Read().TryGetValue(key, out string value) ? value : defaultValue;

        /// <summary>
        /// Unity keeps a set value in memory until Save or a normal quit. Here each set reads the
        /// whole file and rewrites it at once.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            Write(prefs);
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static void DeleteAll() => Write(new Dictionary<string, string>());

        public static void Save() => Write(Read());
    }

    /// <summary>Public instance fields only (not readonly); enums as numbers.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
                return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (info.Properties[i].AttributeProvider is not FieldInfo f || !Serialized(f))
                    info.Properties.RemoveAt(i);
        }

        /// <summary>
        /// Unity's JsonUtility also writes and reads private fields marked SerializeField. Here
        /// only public, non-readonly fields count.
        /// </summary>
        static bool Serialized(FieldInfo f) => !f.IsInitOnly;

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), Options);

        /// <summary>Sets the fields the JSON names on the given object itself (no new object is made).</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            foreach (FieldInfo f in objectToOverwrite.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (Serialized(f) && doc.RootElement.TryGetProperty(f.Name, out JsonElement value))
                    f.SetValue(objectToOverwrite, value.Deserialize(f.FieldType, Options));
        }
    }
}
