// Stand-in for the Unity engine (UnityEngine): input, screen, time, scenes, saved preferences,
// resources and the log, as the host (player/ or a test) drives them.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode { Escape }

    /// <summary>One touch, fed by the host in top-left screen points; mousePosition is bottom-left, as in Unity.</summary>
    public static class Input
    {
        internal static bool held, down, up;
        internal static KeyCode? key;
        internal static Vector2 point, pressPoint;

        public static bool GetKeyDown(KeyCode k) { return key == k; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static Vector3 mousePosition { get { return new Vector3(point.x, Screen.height - point.y, 0f); } }
        /// <summary>
        /// Counts the mouse as one touch while it is held and on its release frame, unlike Unity,
        /// where touchCount counts only touches on the screen.
        /// </summary>
        public static int touchCount { get { return held || up ? 1 : 0; } }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public static class Time
    {
        internal const float FRAME = 1f / 30f;

        /// <summary>
        /// A fixed thirtieth of a second, unlike Unity, where it is the measured time of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get { return FRAME; } }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadLevel(string name) { Host.pending = name; }

        /// <summary>
        /// Only logs the address, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Host.Log("OpenURL: " + url); }

        public static void Quit()
        {
            Host.Log("Application.Quit");
            Host.quit = true;
        }
    }

    /// <summary>
    /// Typed values in memory, read at first use from the file named by PLAYERPREFS (else
    /// PlayerPrefs.txt in the working directory) and written back by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values {
            get {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t');
                            string key = Unescape(parts[1]), text = Unescape(parts[2]);
                            values[key] = parts[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
                                : parts[0] == "f" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
                        }
                }
                return values;
            }
        }

        static string FilePath {
            get { return System.Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt"; }
        }

        /// <summary>Forgets what is in memory, so that the next use reads the file again.</summary>
        internal static void Unload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return Values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static float GetFloat(string key) { return Values.TryGetValue(key, out object v) && v is float f ? f : 0f; }
        public static string GetString(string key) { return Values.TryGetValue(key, out object v) && v is string s ? s : string.Empty; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : pair.Value.ToString();
                lines.Add(type + "\t" + Escape(pair.Key) + "\t" + Escape(text));
            }
            File.WriteAllLines(FilePath, lines);
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        static string Unescape(string s)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    c = n == 't' ? '\t' : n == 'n' ? '\n' : n;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Loads from the Resources folder beside the assemblies: .png gives a Texture2D, .ttf a Font,
    /// .mat a Material, .prefab a GameObject in no scene. The same object comes back for one path.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object found))
                return found;
            string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", path);
            Object asset = null;
            // A found image always gives a 1 by 1 texture, unlike Unity, where the loaded texture
            // has the image's size.
            if (File.Exists(file + ".png"))
                asset = new Texture2D(1, 1);
            else if (File.Exists(file + ".ttf"))
                asset = new Font();
            else if (File.Exists(file + ".mat"))
                asset = new Material(Shader.Find("Standard"));
            else if (File.Exists(file + ".prefab"))
            {
                GameObject prefab = new GameObject(path, false);
                prefab.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
                asset = prefab;
            }
            if (asset != null)
                asset.name = path;
            return loaded[path] = asset;
        }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }

    public static class Debug
    {
        /// <summary>
        /// A null message throws here, unlike Unity, which logs it as Null.
        /// </summary>
        public static void Log(object message) { Host.Log(message.ToString()); }
    }
}
