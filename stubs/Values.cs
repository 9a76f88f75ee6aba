// Stand-in for the Unity engine (UnityEngine): vectors, time, input, randomness, stored preferences
// and the components that have no engine behind them here (no renderer, animation or speaker).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);

        public static Vector3 operator -(Vector3 _a, Vector3 _b) => new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);

        public static Vector3 operator *(Vector3 _a, float _f) => new Vector3(_a.x * _f, _a.y * _f, _a.z * _f);

        public static float Distance(Vector3 _a, Vector3 _b)
        {
            Vector3 d = _a - _b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public static float Lerp(float _a, float _b, float _t) => _a + (_b - _a) * Math.Clamp(_t, 0f, 1f);

        public static int RoundToInt(float _f) => (int)Math.Round(_f);
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static void InitState(int _seed)
        {
            _random = new System.Random(_seed);
        }

        /// <summary>
        /// From _min up to, but not including, _max.
        /// </summary>
        public static int Range(int _min, int _max) => _random.Next(_min, _max);

        public static float Range(float _min, float _max) => _min + (float)_random.NextDouble() * (_max - _min);
    }

    /// <summary>
    /// Game time: each frame of Engine.Frame adds deltaTime to time.
    /// </summary>
    public static class Time
    {
        public static float time;
        public static float deltaTime = 1f / 60f;
    }

    public static class Input
    {
        private static HashSet<string> _pressed = new HashSet<string>();
        private static HashSet<string> _down = new HashSet<string>();

        /// <summary>
        /// The host's press: GetButtonDown answers true in the next frame only.
        /// </summary>
        public static void Press(string _button)
        {
            _pressed.Add(_button);
        }

        public static bool GetButtonDown(string _button) => _down.Contains(_button);

        internal static void Next()
        {
            _down = _pressed;
            _pressed = new HashSet<string>();
        }
    }

    public static class Application
    {
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    /// <summary>
    /// Whole numbers kept in a file under the user's config folder, so they outlive the run.
    /// </summary>
    public static class PlayerPrefs
    {
        public static bool HasKey(string _key) => Load().ContainsKey(_key);

        public static int GetInt(string _key) => Load().TryGetValue(_key, out int value) ? value : 0;

        public static void SetInt(string _key, int _value)
        {
            Dictionary<string, int> prefs = Load();
            prefs[_key] = _value;
            File.WriteAllLines(StorePath(), prefs.Select(p => p.Key + "=" + p.Value));
        }

        private static string StorePath()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "parking");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, "playerprefs");
        }

        private static Dictionary<string, int> Load()
        {
            string path = StorePath();
            return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
        }
    }

    /// <summary>
    /// A box of the given size around its object; overlaps start trigger contacts.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal bool Overlaps(Collider _other)
        {
            Vector3 d = transform.position - _other.transform.position;
            return Math.Abs(d.x) * 2f < size.x + _other.size.x && Math.Abs(d.y) * 2f < size.y + _other.size.y && Math.Abs(d.z) * 2f < size.z + _other.size.z;
        }
    }

    /// <summary>
    /// No animation: keeps the last trigger set.
    /// </summary>
    public class Animator : Component
    {
        public string lastTrigger;

        public void SetTrigger(string _name)
        {
            lastTrigger = _name;
        }
    }

    /// <summary>
    /// No speaker: playing prints a line naming the sound's object.
    /// </summary>
    public class AudioSource : Component
    {
        public void Play()
        {
            Console.WriteLine("sound: " + gameObject.name);
        }
    }

    public class Material : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
    }
}
