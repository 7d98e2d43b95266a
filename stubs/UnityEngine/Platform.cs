// A stand-in for the Unity engine: PlayerPrefs kept in a file, Application, Screen, Time and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>The file the values are kept in, in the working folder.</summary>
        public static string path = "PlayerPrefs.txt";
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != path)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = path;
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = Unescape(line.Substring(tab + 1));
                        }
                }
                return values;
            }
        }

        static void Write()
        {
            var lines = new List<string>();
            foreach (var pair in Values) lines.Add(pair.Key + "\t" + pair.Value.Replace("\\", "\\\\").Replace("\n", "\\n"));
            File.WriteAllLines(path, lines);
        }

        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\\\", "\\");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;
        /// <summary>
        /// Each set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Write(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Write(); }
        public static void DeleteAll() { Values.Clear(); Write(); }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string streamingAssetsPath
        {
            get { Directory.CreateDirectory("StreamingAssets"); return Path.GetFullPath("StreamingAssets"); }
        }
        /// <summary>Calls OnApplicationQuit on every behaviour and ends the run.</summary>
        public static void Quit() => EngineLoop.Quit();
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step here, whatever the real frame time, unlike Unity's measured deltaTime.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        /// <summary>Seconds of game time since the run began.</summary>
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}
