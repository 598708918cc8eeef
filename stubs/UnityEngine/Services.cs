// Stand-in for the Unity engine's services: time, input (one touch the host sets, the back key),
// PlayerPrefs in a file, Resources from the folder next to the binaries, Application, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public enum SystemLanguage
    {
        English,
        Russian,
        Unknown
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }

        internal static void Reset()
        {
            deltaTime = 0;
            time = 0;
        }
    }

    /// <summary>
    /// One touch at most. A touch that began or moved stands still in the next frame unless the
    /// host moves it again; an ended touch is gone after its frame.
    /// </summary>
    public static class Input
    {
        private static bool hasTouch;
        private static Touch touch;
        private static Vector3 mouse;
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static int touchCount { get { return hasTouch ? 1 : 0; } }
        public static Vector3 mousePosition { get { return mouse; } }

        /// <summary>
        /// The index is ignored, and the one touch is returned even when touchCount is 0, unlike
        /// Unity, which throws for an index not below touchCount.
        /// </summary>
        public static Touch GetTouch(int index)
        {
            return touch;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static void SetTouch(TouchPhase phase, Vector2 screenPosition, Vector2 deltaPosition)
        {
            hasTouch = true;
            touch = new Touch { phase = phase, position = screenPosition, deltaPosition = deltaPosition };
            mouse = screenPosition;
        }

        public static void ClearTouch()
        {
            hasTouch = false;
        }

        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                hasTouch = false;
            }
            touch.phase = TouchPhase.Stationary;
            touch.deltaPosition = Vector2.zero;
        }

        internal static void Reset()
        {
            hasTouch = false;
            touch = new Touch();
            mouse = Vector3.zero;
            pressed.Clear();
            down.Clear();
        }
    }

    /// <summary>
    /// Kept in memory and written to playerprefs.txt under persistentDataPath by Save (and on quit).
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(loadedFrom))
                    {
                        foreach (string line in File.ReadAllLines(loadedFrom))
                        {
                            string[] parts = line.Split('\t');
                            values[parts[0]] = parts[1];
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        internal static void Reset()
        {
            values = null;
        }
    }

    /// <summary>
    /// Reads the Resources folder next to the binaries: a Sprite per .png (its texture named after
    /// the file too), a TextAsset per .txt, a ScriptableObject per .json with its fields filled in.
    /// An asset is loaded once and handed out again.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), Path.GetFileName(path) + ".*").FirstOrDefault(f => Fits(f, typeof(T)))
                : null;
            return file == null ? null : (T)LoadFile(file, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder))
            {
                return new T[0];
            }
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .OrderBy(f => f, StringComparer.Ordinal)
                .Where(f => Fits(f, typeof(T)))
                .Select(f => (T)LoadFile(f, typeof(T)))
                .ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Engine.AllComponents().OfType<T>().Concat(loaded.Values.OfType<T>()).ToArray();
        }

        private static bool Fits(string file, Type type)
        {
            string extension = Path.GetExtension(file);
            return extension == ".png" ? type == typeof(Sprite) || type == typeof(Texture2D)
                : extension == ".txt" ? type == typeof(TextAsset)
                : extension == ".json" && typeof(ScriptableObject).IsAssignableFrom(type);
        }

        private static Object LoadFile(string file, Type type)
        {
            string key = file + "|" + (type == typeof(Texture2D) ? typeof(Sprite) : type).Name;
            Object asset;
            if (!loaded.TryGetValue(key, out asset))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (file.EndsWith(".png"))
                {
                    asset = new Sprite { name = name, texture = new Texture2D { name = name } };
                }
                else if (file.EndsWith(".txt"))
                {
                    asset = new TextAsset { name = name, text = File.ReadAllText(file) };
                }
                else
                {
                    asset = ScriptableObject.CreateInstance(type);
                    asset.name = name;
                    using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(file)))
                    {
                        foreach (JsonProperty property in json.RootElement.EnumerateObject())
                        {
                            var field = type.GetField(property.Name);
                            if (field != null)
                            {
                                field.SetValue(asset, JsonSerializer.Deserialize(property.Value.GetRawText(), field.FieldType));
                            }
                        }
                    }
                }
                loaded[key] = asset;
            }
            return type == typeof(Texture2D) ? ((Sprite)asset).texture : asset;
        }

        internal static void Reset()
        {
            loaded.Clear();
        }
    }

    public static class Application
    {
        /// <summary>
        /// A writable field in the temp folder, unlike Unity's read-only property with a
        /// per-platform location.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "flower-farm");

        /// <summary>
        /// Every address OpenURL was given, in order.
        /// </summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>
        /// Always English here, unlike Unity, which reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Only records and logs the address, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }

        internal static void Reset()
        {
            OpenedUrls.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Log.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Engine.Errors.Add(Convert.ToString(message));
            Engine.Log.WriteLine("Error: " + message);
        }
    }
}
