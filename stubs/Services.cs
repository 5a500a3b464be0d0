// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): scenes, PlayerPrefs, settings, Application, Debug and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Host.Output("" + message);
        public static void LogError(object message) => Host.Output("Error: " + message);
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static void Quit() => Host.Quit = true;
        /// <summary>
        /// Nothing is opened here: the link is only written to the host's output.
        /// </summary>
        public static void OpenURL(string url) => Host.Output("OpenURL: " + url);
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
    }

    // In memory; also kept in PlayerPrefs.File when that path is set (setting it loads the file).
    public static class PlayerPrefs
    {
        static Dictionary<string, object> d = new Dictionary<string, object>();
        static string file;

        public static string File
        {
            get => file;
            set
            {
                file = value;
                d.Clear();
                if (value != null && System.IO.File.Exists(value))
                    foreach (var p in System.IO.File.ReadAllLines(value).Select(l => l.Split(' ').Select(Uri.UnescapeDataString).ToArray()))
                        d[p[1]] = p[0] == "i" ? int.Parse(p[2]) : p[2];
            }
        }

        public static int GetInt(string key) => d.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static string GetString(string key) => d.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static void DeleteAll() { d.Clear(); Save(); }
        internal static void Clear() => d.Clear();

        /// <summary>
        /// Each change is written to the file at once. Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            if (Equals(d.GetValueOrDefault(key), value)) return;
            d[key] = value;
            Save();
        }

        static void Save()
        {
            if (file != null)
                System.IO.File.WriteAllLines(file, d.Select(kv => (kv.Value is int ? "i " : "s ") + Uri.EscapeDataString(kv.Key) + " " + Uri.EscapeDataString(kv.Value.ToString())));
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    // Text files (name + ".txt") from the Resources folder beside the binaries.
    public static class Resources
    {
        /// <summary>
        /// Any T other than TextAsset or Object gives null here, because the file is always read as
        /// a TextAsset. Unity loads assets of any type.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return System.IO.File.Exists(f) ? new TextAsset { name = path, text = System.IO.File.ReadAllText(f) } as T : null;
        }
    }

    public class AsyncOperation
    {
        internal string scene;
        public float progress;
        public bool allowSceneActivation = true, isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.next = sceneName;

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            Host.loads.Add(op);
            return op;
        }

        public static Scene GetActiveScene() => new Scene { name = Host.scene };
    }
}
