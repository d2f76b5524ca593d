// Stand-in for the Unity engine: PlayerPrefs (a JSON file under persistentDataPath), Resources (Engine.Prefabs,
// then files under Engine.ResourcesRoot as TextAsset), SceneManager (scenes are built by Engine.SceneLoader).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // Each value is kept with its type: "i:", "f:" or "s:".
        static Dictionary<string, string> Data =>
            s_Data ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        static string Get(string key, char kind) => Data.TryGetValue(key, out var v) && v.Length > 1 && v[0] == kind ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Data[key] = "i:" + value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Data[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Data[key] = "s:" + value;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();
        /// <summary>
        /// Changes reach the file only when Save is called here, whereas Unity also writes
        /// PlayerPrefs to disk when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        internal static void Reload() => s_Data = null;
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public byte[] bytes => m_Bytes;
        public string text => new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true).ReadToEnd();
    }

    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Engine.Prefabs.TryGetValue(path, out var prefab) && prefab != null)
                return systemTypeInstance.IsInstanceOfType(prefab) ? prefab : typeof(Component).IsAssignableFrom(systemTypeInstance) ? prefab.GetComponent(systemTypeInstance) : null;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            string full = Path.Combine(Engine.ResourcesRoot, path);
            string dir = Path.GetDirectoryName(full);
            // Any file whose name matches the path plus an extension is used, the shortest such
            // path first, and every file type becomes a TextAsset here, whereas Unity loads each
            // asset as the type it was imported as.
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f.Length).FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(full) };
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the end of the frame: every root object not kept by DontDestroyOnLoad is destroyed, then Engine.SceneLoader builds the scene.
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
