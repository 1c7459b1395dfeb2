// Stand-in for Unity's engine API: Application, Debug, PlayerPrefs (a file in persistentDataPath) and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        static string s_DataPath;

        /// <summary>Settable (tests use a temp folder); by default a folder under the user's local app data. Created on demand.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_DataPath == null)
                    s_DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Game");
                Directory.CreateDirectory(s_DataPath);
                return s_DataPath;
            }
            set => s_DataPath = value;
        }

        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        /// <summary>Raised by Quit; the start ends its run on it.</summary>
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    /// <summary>Prints to standard output, one line a call; safe from any thread.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => LogError(exception);
    }

    /// <summary>Kept in PlayerPrefs.json in Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };
        static readonly object s_Lock = new object();
        static Store s_Store;
        static string s_LoadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>The store for the current persistentDataPath (reloaded when it changes).</summary>
        static Store Current
        {
            get
            {
                string path = FilePath;
                if (s_LoadedFrom != path)
                {
                    s_LoadedFrom = path;
                    s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), s_Options) : new Store();
                }
                return s_Store;
            }
        }

        static T Get<T>(Func<Store, Dictionary<string, T>> table, string key, T defaultValue)
        {
            lock (s_Lock) return table(Current).TryGetValue(key, out var v) ? v : defaultValue;
        }

        static void Set<T>(Func<Store, Dictionary<string, T>> table, string key, T value)
        {
            lock (s_Lock)
            {
                var s = Current;
                s.ints.Remove(key); s.strings.Remove(key);
                table(s)[key] = value;
                Write();
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(s => s.ints, key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(s => s.strings, key, defaultValue);
        public static void SetInt(string key, int value) => Set(s => s.ints, key, value);
        public static void SetString(string key, string value) => Set(s => s.strings, key, value);

        public static void DeleteKey(string key)
        {
            lock (s_Lock) { var s = Current; s.ints.Remove(key); s.strings.Remove(key); Write(); }
        }

        static void Write() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Current, s_Options));
    }

    /// <summary>
    /// TextAsset: Resources/PATH.json or .txt beside the program (null if missing); any other type: a
    /// blank placeholder named after the path, the same one on every load.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> s_Loaded = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object
        {
            var type = typeof(T);
            lock (s_Loaded)
            {
                if (s_Loaded.TryGetValue((type, path), out var found)) return (T)found;
                Object asset;
                if (type == typeof(TextAsset))
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                    file = File.Exists(file + ".json") ? file + ".json" : file + ".txt";
                    if (!File.Exists(file)) return null;
                    asset = new TextAsset(File.ReadAllText(file));
                }
                else asset = (Object)Object.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                return (T)(s_Loaded[(type, path)] = asset);
            }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }
}
