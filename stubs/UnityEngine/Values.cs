// Stand-in for the Unity engine's value types and static services (math, time, input, log, layers),
// with only the members that the game and its host call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public Vector2 normalized
        {
            get
            {
                Vector3 n = new Vector3(x, y, 0).normalized;
                return new Vector2(n.x, n.y);
            }
        }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Identity here is only the default of a struct with no fields; Unity's identity is the
        /// rotation with w = 1.
        /// </summary>
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new Color(0, 0, 0);
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)Math.PI / 180;
        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int min, int max) => min < max ? generator.Next(min, max) : min;
        /// <summary>
        /// The float overload never returns max, since NextDouble stays below 1, whereas Unity's
        /// float Range includes both ends.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(generator.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is fixed at 0.02 seconds with no setter, where Unity lets fixedDeltaTime be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1;
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public enum KeyCode
    {
        B = 98,
        K = 107,
        M = 109,
    }

    /// <summary>Controls as the host sets them; a pressed key is down for one frame.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static HashSet<string> pressed = new HashSet<string>();

        /// <summary>
        /// An axis that was never set reads 0 here, where Unity throws for an axis name that is not
        /// set up.
        /// </summary>
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out float value) ? value : 0;
        public static bool GetButton(string button) => buttons.Contains(button);
        public static bool GetButtonDown(string button) => pressed.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static void SetAxis(string axis, float value) => axes[axis] = value;
        public static void PressKey(KeyCode key) => keys.Add(key);

        public static void SetButton(string button, bool held)
        {
            // A button held after a release counts as pressed in the next frame only.
            if (held && buttons.Add(button)) pressed.Add(button);
            else if (!held) buttons.Remove(button);
        }
    }

    /// <summary>The engine's log, on standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    /// <summary>Layers get their numbers as their names are first used, in the place of the project's settings.</summary>
    public struct LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default" };

        public static int NameToLayer(string layer)
        {
            // An unknown name is added and numbered here, where Unity returns -1 for it; the list
            // also has no cap at Unity's 32 layers.
            if (!layers.Contains(layer)) layers.Add(layer);
            return layers.IndexOf(layer);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, layer) => mask | 1 << NameToLayer(layer));
    }
}
