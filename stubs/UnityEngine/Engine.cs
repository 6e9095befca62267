// Stand-in for Unity's engine services: Time, Screen, Application, Input, Debug, PlayerPrefs (kept in a file
// under Application.persistentDataPath), and the yield instructions of coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        private static float s_TimeScale = 1f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }
    }

    public sealed class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        /// <summary>
        /// Only stored here; unlike Unity, setting it has no effect on the device.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public class Application
    {
        public static string version { get; set; } = "1.0.0";
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "Game");
        public static string dataPath { get { return AppContext.BaseDirectory; } }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public int fingerId { get; set; }
    }

    // The host sets the pointer and buttons; the game reads them as Unity's Input.
    public class Input
    {
        private static readonly bool[] s_Buttons = new bool[3];
        private static readonly bool[] s_Down = new bool[3];
        private static readonly bool[] s_Up = new bool[3];
        private static readonly List<Touch> s_Touches = new List<Touch>();
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return s_Touches.Count; } }

        public static bool GetMouseButton(int button) { return s_Buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return s_Down[button]; }
        public static bool GetMouseButtonUp(int button) { return s_Up[button]; }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        /// <summary>
        /// An axis that was never set reads 0, where Unity throws an ArgumentException for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return s_Axes.TryGetValue(axisName, out float value) ? value : 0f; }

        public static void SetMouseButton(int button, bool pressed)
        {
            s_Down[button] = pressed && !s_Buttons[button];
            s_Up[button] = !pressed && s_Buttons[button];
            s_Buttons[button] = pressed;
        }

        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }

        // Down and up last one frame
        internal static void EndFrame()
        {
            Array.Clear(s_Down, 0, s_Down.Length);
            Array.Clear(s_Up, 0, s_Up.Length);
        }
    }

    public class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }

        /// <summary>
        /// Draws nothing, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    // The clipboard is kept in the process
    public class TextEditor
    {
        public static string Clipboard { get; private set; } = "";

        public string text { get; set; } = "";

        public void OnFocus()
        {
        }

        public void Copy() { Clipboard = text; }
    }

    public class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;
        private static string s_Path;

        private static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values == null || s_Path != path)
                {
                    s_Path = path;
                    s_Values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string value) ? value : defaultValue; }
        /// <summary>
        /// Only memory changes until Save or DeleteAll writes the file; nothing writes it on exit,
        /// where Unity also saves prefs when the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(s_Path ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds) { Seconds = seconds; }

        internal float Seconds { get; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal Coroutine(IEnumerator routine) { Routine = routine; }

        internal IEnumerator Routine { get; }
        internal object Waiting { get; set; }
        internal bool Done { get; set; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
