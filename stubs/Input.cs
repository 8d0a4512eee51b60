// Stand-in for Unity's input, screen and PlayerPrefs as plain state: the host presses keys,
// touches the screen and loads and saves the preferences file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, A, D, P, Escape, LeftArrow, RightArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static List<KeyValuePair<KeyCode, bool>> keyEvents = new List<KeyValuePair<KeyCode, bool>>();
        static List<Touch> touches = new List<Touch>();
        static Dictionary<int, Vector2> newTouches = new Dictionary<int, Vector2>();
        static HashSet<int> lifts = new HashSet<int>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static void Press(KeyCode key) { keyEvents.Add(new KeyValuePair<KeyCode, bool>(key, true)); }
        public static void Release(KeyCode key) { keyEvents.Add(new KeyValuePair<KeyCode, bool>(key, false)); }
        public static void TouchDown(int fingerId, Vector2 position) { newTouches[fingerId] = position; }
        public static void Lift(int fingerId) { lifts.Add(fingerId); }

        /// <summary>Takes the input that came in since the last frame.</summary>
        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyValuePair<KeyCode, bool> e in keyEvents)
            {
                if (e.Value && held.Add(e.Key)) down.Add(e.Key);
                if (!e.Value && held.Remove(e.Key)) up.Add(e.Key);
            }
            keyEvents.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touches.Count; i++)
            {
                Touch t = touches[i];
                // Touches here are only ever Began, Stationary or Ended and keep their first
                // position, whereas Unity reports Moved and updates the position as the finger
                // slides.
                t.phase = lifts.Remove(t.fingerId) ? TouchPhase.Ended : TouchPhase.Stationary;
                touches[i] = t;
            }
            foreach (KeyValuePair<int, Vector2> n in newTouches)
                if (!touches.Any(t => t.fingerId == n.Key))
                    touches.Add(new Touch { fingerId = n.Key, position = n.Value, phase = TouchPhase.Began });
            newTouches.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed values the host may change, whereas in Unity they are read-only and
        /// follow the actual window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>Kept in memory; the host loads them from a file and Save writes them back to it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string filePath;

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static void Load(string path)
        {
            filePath = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                if (p[1] == "int") values[p[0]] = int.Parse(p[2], CultureInfo.InvariantCulture);
                else if (p[1] == "float") values[p[0]] = float.Parse(p[2], CultureInfo.InvariantCulture);
                else values[p[0]] = p[2];
            }
        }

        public static void Save()
        {
            if (filePath == null) return;
            File.WriteAllLines(filePath, values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" +
                Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
        }
    }
}
