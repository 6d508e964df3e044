/*
 * Stand-ins for the Unity engine's runtime services: Time (scaled and unscaled clocks advanced
 * by Engine.Frame), Debug (a log on standard output), PlayerPrefs (kept in a file that survives
 * runs, at $UNITY_PLAYERPREFS or under Application.persistentDataPath), Resources (TextAssets
 * read from the Resources folder beside the program; art comes back as blank placeholders),
 * Application, Screen, SystemInfo, Input and the inspector attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Counts only the time handed to Advance, so it stands still within a frame; Unity's value
        /// is real time since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; a host or test may point it elsewhere.</summary>
        public static TextWriter output = Console.Out;
        public static readonly List<string> errors = new List<string>();
        public static void Log(object message) { output.WriteLine("[log] " + message); }
        public static void LogError(object message) { errors.Add("" + message); output.WriteLine("[error] " + message); }
        public static void LogException(Exception e)
        {
            errors.Add(e.GetType().Name + ": " + e.Message);
            output.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(4)));
        }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string FilePath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return string.IsNullOrEmpty(p) ? Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt") : p;
            }
        }
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        // Values are kept as text lines, each an escaped key, a tab and an escaped
                        // value; a line with no tab, or a tab first, is skipped. Unity uses the
                        // platform's own store.
                        int tab = line.IndexOf('\t');
                        if (tab > 0) s_Values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return s_Values;
            }
        }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v; int r; return Values.TryGetValue(key, out v) && int.TryParse(v, out r) ? r : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save()
        {
            var dir = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        }
        /// <summary>Forgets the values held in memory so that the next read comes from the file.</summary>
        public static void Reload() { s_Values = null; }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
        /// <summary>
        /// These bytes are the text re-encoded as UTF-8, since Load reads every file as text; Unity
        /// gives the file's raw bytes, which can differ for binary files.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public static class Resources
    {
        /// <summary>The folder that holds the game's Resources files.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly string[] s_TextExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };
        static GameObject s_Assets;

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
                foreach (var ext in s_TextExtensions)
                {
                    var file = Path.Combine(root, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            if (type == typeof(TextAsset)) return null;
            // Art and prefabs are not shipped: a blank placeholder stands in. It is active, as a
            // prefab is, so its copies are; kept under an inactive holder, it never wakes itself.
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                if (s_Assets == null) { s_Assets = Engine.Placeholder(null, "Assets"); s_Assets.m_ActiveSelf = false; s_Assets.m_Scene = Engine.DontDestroyScene; }
                // Any path gives a placeholder here, found or not; Unity returns null for a path
                // with no asset.
                return Engine.Placeholder(s_Assets.transform, Path.GetFileName(path));
            }
            // Other types also give a fresh object for any path, where Unity returns null.
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileName(path);
            return o;
        }
        /// <summary>A sliced sheet of art: blank placeholders stand in for its pieces.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Always 64 blank pieces named path_0 to path_63; Unity returns the sheet's real
            // pieces, or an empty array.
            var sheet = new T[64];
            for (int i = 0; i < sheet.Length; i++) { sheet[i] = (T)Activator.CreateInstance(typeof(T), true); sheet[i].name = Path.GetFileName(path) + "_" + i; }
            return sheet;
        }
    }

    public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android, IPhonePlayer, WindowsPlayer, OSXPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string identifier = "com.company.game";
        public static int targetFrameRate = -1;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-game");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static readonly List<string> openedUrls = new List<string>();
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static bool isPlaying { get { return true; } }
        public static void Quit() { Engine.Quit(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable sizes; Unity reports the real window size, read-only.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324 }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static int s_Frame = -1;
        public static Vector3 mousePosition;
        /// <summary>
        /// A key given to Press reads as released for the whole of the first frame, by frameCount,
        /// in which GetKeyUp is called, then clears.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { Sync(); return s_Up.Contains(key); }
        /// <summary>
        /// Nothing is ever held here: GetKey and GetMouseButton always give false, where Unity
        /// reports live input.
        /// </summary>
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        internal static void Press(KeyCode key) { s_Pending.Add(key); }
        static void Sync()
        {
            if (s_Frame == Time.frameCount) return;
            s_Frame = Time.frameCount;
            s_Up.Clear(); s_Up.UnionWith(s_Pending); s_Pending.Clear();
        }
        internal static void Reset() { s_Pending.Clear(); s_Up.Clear(); s_Frame = -1; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These attributes drop their arguments; Unity's keep them in public fields such as header,
    /// tooltip, min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int a, int b) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueLoad(sceneName, mode == LoadSceneMode.Additive, null); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(Engine.Scenes.Keys.ElementAt(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { m_Additive = mode == LoadSceneMode.Additive };
            Engine.QueueLoad(sceneName, op.m_Additive, op);
            return op;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Additive;
        internal float m_Progress;
        public bool isDone { get; internal set; }
        public float progress { get { return m_Progress; } }
        public bool allowSceneActivation = true;
        public int priority;
    }
}
