// Stand-in for the Unity engine (UnityEngine): Resources, JsonUtility, PlayerPrefs and
// Application. Resources are read from the Resources folder beside the program, preferences are
// kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Each set writes the file at once, unlike Unity, which keeps changes in memory until
    /// PlayerPrefs.Save or quit.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// A TextAsset from Resources/path.json or a Texture2D from Resources/path.png; null when
        /// absent.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(T) == typeof(TextAsset) && File.Exists(file + ".json"))
            {
                return (T)(Object)new TextAsset(File.ReadAllText(file + ".json"));
            }
            if (typeof(T) == typeof(Texture2D) && File.Exists(file + ".png"))
            {
                return (T)(Object)new Texture2D { name = path };
            }
            return null;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            // Public properties are filled here too, unlike Unity's JsonUtility, which fills only
            // fields.
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public static class PlayerPrefs
    {
        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static string GetString(string key)
        {
            string value;
            return Read().TryGetValue(key, out value) ? value : string.Empty;
        }

        public static int GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : 0;
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        private static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath));
        }
    }

    public static class Application
    {
        /// <summary>
        /// The folder that PERSISTENT_DATA_PATH names, else one under the user's home.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".honeyclicker");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            // Only prints the address, where Unity opens it in the browser or app store.
            Console.WriteLine("Opening " + url);
        }
    }
}
