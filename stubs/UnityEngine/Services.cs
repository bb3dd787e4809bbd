// Stand-in for the Unity engine (headless): time, input, application, log, saved prefs, camera,
// audio, vibration and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static int frame;
        /// <summary>A fixed 1/60 s a frame.</summary>
        public static float deltaTime => 1f / 60f;
        public static float time => frame / 60f;
        public static int frameCount => frame;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>Set by the start program: mouse button 0 and keys pressed for one frame.</summary>
    public static class Input
    {
        static bool wanted, held, down, up;
        static KeyCode nextKey, key;

        public static bool multiTouchEnabled { get; set; }
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode k) => k != KeyCode.None && key == k;

        public static void SetMouseButton(bool pressed) { wanted = pressed; }
        public static void PressKey(KeyCode k) { nextKey = k; }

        internal static void NextFrame()
        {
            down = wanted && !held; up = !wanted && held; held = wanted;
            key = nextKey; nextKey = KeyCode.None;
        }

        internal static void Reset() { wanted = held = down = up = false; key = nextKey = KeyCode.None; }
    }

    public static class Application
    {
        public static readonly List<string> OpenedUrls = new List<string>();
        public static int targetFrameRate { get; set; }
        public static void Quit() { Engine.QuitRequested = true; }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.WriteLine("OpenURL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    /// <summary>Kept in the file that the start program names; only in memory when none is named.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        public static void Open(string file)
        {
            values.Clear();
            path = file;
            if (file == null || !File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                values[key] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
            }
        }

        public static void Save()
        {
            if (path == null) return;
            File.WriteAllLines(path, values.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;
        /// <summary>
        /// Any Camera on an active object is returned, enabled or not and whatever its tag, while
        /// Unity returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => (Camera)Object.FindObjectOfType(typeof(Camera));
    }

    public static class Handheld
    {
        public static void Vibrate() => AndroidJavaObject.Record("Handheld.Vibrate()");
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once set and no sound plays, while Unity clears isPlaying when the
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
