// Stand-in for Unity's Time, Input, Touch, Screen, Debug, Gizmos, PlayerPrefs, JsonUtility and inspector attributes, written for this project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double Now;

        public static float deltaTime { get; private set; }

        public static float time => (float)Now;

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            Now += dt;
        }

        internal static void Reset()
        {
            deltaTime = 0;
            Now = 0;
        }
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    // Only the pointer that Host.SetPointer drives (button 0); no touches.
    public static class Input
    {
        internal static bool Held;
        private static bool _wasHeld;
        private static bool _down;

        public static Vector3 mousePosition { get; internal set; }

        public static int touchCount => 0;

        public static bool GetMouseButtonDown(int button) => button == 0 && _down;

        public static bool GetMouseButton(int button) => button == 0 && Held;

        /// <summary>
        /// Any index gives a default touch in the Began phase; Unity throws for an index outside
        /// the current touches.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch();

        internal static void Advance()
        {
            _down = Held && !_wasHeld;
            _wasHeld = Held;
        }

        internal static void Reset()
        {
            Held = _wasHeld = _down = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size whatever the window; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1080;

        public static int height => 1920;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    // Kept in PlayerPrefs.json beside the build, written on every change.
    public static class PlayerPrefs
    {
        // Dropped by Host.Reset, so the next read loads the file as a restarted game would.
        internal static Dictionary<string, string> _values;

        private static string FilePath => Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");

        private static Dictionary<string, string> Values =>
            _values ??= File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, _options);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
