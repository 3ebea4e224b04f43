// Stand-in for the Unity engine's runtime services (UnityEngine): application, screen, time, input,
// log, resources and PlayerPrefs. What a player would see or hear is printed as one line.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>Set by the host.</summary>
        public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
        public static int targetFrameRate;
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
        internal static string Folder { get { return Path.GetDirectoryName(new Uri(typeof(Application).Assembly.CodeBase).LocalPath); } }
        public static string streamingAssetsPath { get { return Path.Combine(Folder, "StreamingAssets"); } }
        public static void LoadLevel(string name) { Engine.LoadScene(name); }
        public static void OpenURL(string url) { Engine.Print("[url] " + url); }
    }

    public static class QualitySettings { public static int vSyncCount; }

    public static class Screen
    {
        /// <summary>Set by the host.</summary>
        public static int width = 750, height = 1334;
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)Engine.Clock; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static int frameCount { get { return Engine.Frame; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Fed by the host: a finger on phones, the mouse elsewhere.</summary>
    public static class Input
    {
        static bool _down, _up;
        static Touch? _touch;
        public static Vector3 mousePosition;
        public static int touchCount { get { return _touch.HasValue ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (!_touch.HasValue) throw new ArgumentException("Index out of bounds.");
            return _touch.Value;
        }
        /// <summary>
        /// Only button 0 is ever reported here; for buttons 1 and 2 this returns false, whereas
        /// Unity tracks them.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _up; }

        /// <summary>The host's pointer at a screen point, for the next frame.</summary>
        public static void SetPointer(Vector2 screen, TouchPhase phase)
        {
            mousePosition = screen;
            _down = phase == TouchPhase.Began;
            _up = phase == TouchPhase.Ended;
            _touch = new Touch { position = screen, phase = phase };
        }

        internal static void EndFrame()
        {
            _down = _up = false;
            if (_touch.HasValue)
            {
                var t = _touch.Value;
                if (t.phase == TouchPhase.Ended) _touch = null;
                else _touch = new Touch { position = t.position, phase = TouchPhase.Stationary };
            }
        }

        internal static void Reset() { _touch = null; _down = _up = false; mousePosition = Vector3.zero; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
    }

    public enum FullScreenMovieControlMode { Hidden }

    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Engine.Print("[movie] " + path);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.txt beside the assembly.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // The type argument is ignored and only a .txt file is read, so any file found comes
            // back as a TextAsset, whereas Unity returns an asset of the requested type or null.
            var file = Path.Combine(Application.Folder, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
        }
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, object> Values = new SortedDictionary<string, object>();
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static void DeleteAll() { Values.Clear(); }
        /// <summary>For the host's look: each key with its value.</summary>
        public static IEnumerable<KeyValuePair<string, object>> All { get { return Values; } }
    }
}
