// Stands in for Unity's engine: time, levels, resources, saved preferences, input and the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal const float fixedStep = 0.02f;
        internal static double now;
        internal static float delta;
        internal static bool inFixedStep;
        static float scale = 1f;

        /// <summary>Scaled seconds of the frame, or of the fixed step inside FixedUpdate.</summary>
        public static float deltaTime { get { return inFixedStep ? fixedStep : delta; } }
        public static float time { get { return (float)now; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>True from a LoadLevel call until the level is built.</summary>
        public static bool isLoadingLevel { get; internal set; }

        /// <summary>The level is built at the start of the next frame, after every object not kept is destroyed.</summary>
        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name, false);
        }

        public static void LoadLevel(int index)
        {
            LoadLevel(Engine.levelNames[index]);
        }

        public static void LoadLevelAdditive(string name)
        {
            Engine.LoadLevel(name, true);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>A registered prefab, else a text file under Resources beside the game, else null.</summary>
        public static Object Load(string path)
        {
            Object prefab;
            if (Engine.resources.TryGetValue(path, out prefab))
            {
                return prefab;
            }
            foreach (string extension in new string[] { ".txt", ".json" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file))
                {
                    TextAsset asset = new TextAsset();
                    asset.name = Path.GetFileName(path);
                    asset.text = File.ReadAllText(file);
                    return asset;
                }
            }
            return null;
        }

        /// <summary>As Load; a clip asked for gives a blank placeholder clip.</summary>
        public static Object Load(string path, Type type)
        {
            if (type == typeof(AudioClip))
            {
                AudioClip clip = new AudioClip();
                clip.name = Path.GetFileName(path);
                return clip;
            }
            return Load(path);
        }
    }

    /// <summary>Kept in PlayerPrefs.json in the working folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.json";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = System.IO.File.Exists(File)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            if (value == null)
            {
                Values.Remove(key);
            }
            else
            {
                Values[key] = value;
            }
            Save();
        }

        static void Save()
        {
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void DeleteKey(string key) { Set(key, null); }

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static int GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : 0;
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public enum KeyCode
    {
        Escape
    }

    /// <summary>Set by the host: a finger or mouse held at a pixel, held axes and released keys.</summary>
    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static List<KeyCode> released = new List<KeyCode>();
        static bool touching;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button) { return button == 0 && touching; }
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }

        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0f;
        }

        /// <summary>Host: holds an axis at a value until set again.</summary>
        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        /// <summary>Host: a finger held at a screen pixel counted from the top left, until released.</summary>
        public static void Touch(float x, float y)
        {
            touching = true;
            mousePosition = new Vector3(x, Screen.height - y, 0);
        }

        public static void Release()
        {
            touching = false;
        }

        /// <summary>Host: the key reads as released during the next frame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            released.Add(key);
        }

        internal static void EndFrame()
        {
            released.Clear();
        }
    }

    public static class Screen
    {
        public static int width = 1136;
        public static int height = 640;
    }
}
