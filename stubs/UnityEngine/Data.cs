/*
 * Stand-in for the engine (UnityEngine): time, saved preferences, the application's folder and
 * language, bundled resources, and the Android bridge, which is not there off Android.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Scaled seconds of the current frame.</summary>
        public static float deltaTime { get; internal set; }
        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    /// <summary>
    /// This stub knows seven languages plus Unknown, while Unity's SystemLanguage lists many more,
    /// so any other culture gives Unknown here.
    /// </summary>
    public enum SystemLanguage { English, German, Spanish, French, Italian, Portuguese, Russian, Unknown }

    public static class Application
    {
        /// <summary>The folder of the saves: GAME_SAVE_DIR when set, else a folder under the
        /// user's local data.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("GAME_SAVE_DIR") is string dir && dir.Length > 0
                ? dir
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "zombie-drive");

        /// <summary>
        /// This is a plain field that starts at 0 and caps nothing, while Unity's property defaults
        /// to -1 and limits the frame rate.
        /// </summary>
        public static int targetFrameRate;

        /// <summary>The language of the machine's culture, Unknown for one the enum lacks.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture)) culture = culture.Parent;
                return Enum.TryParse(culture.EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }
    }

    /// <summary>Keys and values saved in a file in Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Every set rewrites the whole file at once, while Unity writes PlayerPrefs to disk on
            // PlayerPrefs.Save or when the application quits.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetString(string key, string value) => Set(key, value);
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
    }

    public static class Resources
    {
        /// <summary>A file under Resources/ beside the build, named by its path without extension.</summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            // The file is read from disk, and the first match of any extension is taken, while
            // Unity loads assets that are built into the player.
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
            return files.Length == 0 ? null : new TextAsset { name = path, bytes = File.ReadAllBytes(files[0]) };
        }
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) =>
            throw new InvalidOperationException("Android's Java classes are not there off Android: " + className);

        public T Call<T>(string methodName, params object[] args) => throw new InvalidOperationException();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T CallStatic<T>(string methodName, params object[] args) => throw new InvalidOperationException();
        public T GetStatic<T>(string fieldName) => throw new InvalidOperationException();
    }
}
