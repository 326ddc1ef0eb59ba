// Stand-in for the Unity engine's value types and maths: Vector2, Vector3, Color, ColorUtility, Rect,
// Mathf and Random.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float a_x, float a_y) { x = a_x; y = a_y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 left { get { return new Vector2(-1, 0); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public static Vector2 operator +(Vector2 a_a, Vector2 a_b) { return new Vector2(a_a.x + a_b.x, a_a.y + a_b.y); }
        public static Vector2 operator -(Vector2 a_a, Vector2 a_b) { return new Vector2(a_a.x - a_b.x, a_a.y - a_b.y); }
        public static Vector2 operator *(Vector2 a_a, float a_d) { return new Vector2(a_a.x * a_d, a_a.y * a_d); }
        public static Vector2 operator *(float a_d, Vector2 a_a) { return new Vector2(a_a.x * a_d, a_a.y * a_d); }
        public static Vector2 operator /(Vector2 a_a, float a_d) { return new Vector2(a_a.x / a_d, a_a.y / a_d); }
        public static bool operator ==(Vector2 a_a, Vector2 a_b) { return (a_a - a_b).magnitude < 1e-5f; }
        public static bool operator !=(Vector2 a_a, Vector2 a_b) { return !(a_a == a_b); }
        public static implicit operator Vector3(Vector2 a_v) { return new Vector3(a_v.x, a_v.y, 0); }
        public static implicit operator Vector2(Vector3 a_v) { return new Vector2(a_v.x, a_v.y); }

        /// <summary>
        /// Equals reuses the approximate == here, unlike Unity, whose Vector2.Equals compares x and
        /// y exactly.
        /// </summary>
        public override bool Equals(object a_other) { return a_other is Vector2 t_v && this == t_v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float a_x, float a_y) { x = a_x; y = a_y; z = 0; }
        public Vector3(float a_x, float a_y, float a_z) { x = a_x; y = a_y; z = a_z; }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 Lerp(Vector3 a_a, Vector3 a_b, float a_t)
        {
            a_t = Mathf.Clamp01(a_t);
            return a_a + (a_b - a_a) * a_t;
        }

        public static Vector3 operator +(Vector3 a_a, Vector3 a_b) { return new Vector3(a_a.x + a_b.x, a_a.y + a_b.y, a_a.z + a_b.z); }
        public static Vector3 operator -(Vector3 a_a, Vector3 a_b) { return new Vector3(a_a.x - a_b.x, a_a.y - a_b.y, a_a.z - a_b.z); }
        public static Vector3 operator -(Vector3 a_a) { return new Vector3(-a_a.x, -a_a.y, -a_a.z); }
        public static Vector3 operator *(Vector3 a_a, float a_d) { return new Vector3(a_a.x * a_d, a_a.y * a_d, a_a.z * a_d); }
        public static Vector3 operator *(float a_d, Vector3 a_a) { return a_a * a_d; }
        public static Vector3 operator /(Vector3 a_a, float a_d) { return new Vector3(a_a.x / a_d, a_a.y / a_d, a_a.z / a_d); }
        public static bool operator ==(Vector3 a_a, Vector3 a_b) { return (a_a - a_b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a_a, Vector3 a_b) { return !(a_a == a_b); }

        /// <summary>
        /// As with Vector2, Equals is approximate here, whereas Unity's Vector3.Equals compares the
        /// components exactly.
        /// </summary>
        public override bool Equals(object a_other) { return a_other is Vector3 t_v && this == t_v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float a_r, float a_g, float a_b) : this(a_r, a_g, a_b, 1f) { }
        public Color(float a_r, float a_g, float a_b, float a_a) { r = a_r; g = a_g; b = a_b; a = a_a; }

        public static Color white { get { return new Color(1, 1, 1, 1); } }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public static class ColorUtility
    {
        /// <summary>Reads #RGB, #RRGGBB or #RRGGBBAA.</summary>
        public static bool TryParseHtmlString(string a_html, out Color a_color)
        {
            a_color = new Color();
            // Only hex forms are read here, and the four-digit #RGBA form fails. Unity also
            // accepts #RGBA and colour names such as red, while this stub returns false for them.
            if (string.IsNullOrEmpty(a_html) || a_html[0] != '#')
            {
                return false;
            }
            string t_hex = a_html.Substring(1);
            if (t_hex.Length == 3)
            {
                t_hex = string.Concat(t_hex[0], t_hex[0], t_hex[1], t_hex[1], t_hex[2], t_hex[2]);
            }
            if ((t_hex.Length != 6 && t_hex.Length != 8) || !uint.TryParse(t_hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint t_value))
            {
                return false;
            }
            if (t_hex.Length == 6)
            {
                t_value = (t_value << 8) | 0xFF;
            }
            a_color = new Color((t_value >> 24) / 255f, ((t_value >> 16) & 0xFF) / 255f, ((t_value >> 8) & 0xFF) / 255f, (t_value & 0xFF) / 255f);
            return true;
        }
    }

    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float a_x, float a_y, float a_width, float a_height) { x = a_x; y = a_y; width = a_width; height = a_height; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Rad2Deg = 180f / PI;

        public static float Clamp(float a_value, float a_min, float a_max) { return a_value < a_min ? a_min : a_value > a_max ? a_max : a_value; }
        public static int Clamp(int a_value, int a_min, int a_max) { return a_value < a_min ? a_min : a_value > a_max ? a_max : a_value; }
        public static float Clamp01(float a_value) { return Clamp(a_value, 0f, 1f); }
        public static float Lerp(float a_a, float a_b, float a_t) { return a_a + (a_b - a_a) * Clamp01(a_t); }
        public static float Abs(float a_value) { return Math.Abs(a_value); }
        public static float Sin(float a_value) { return (float)Math.Sin(a_value); }
        public static float Atan2(float a_y, float a_x) { return (float)Math.Atan2(a_y, a_x); }
        public static int FloorToInt(float a_value) { return (int)Math.Floor(a_value); }
        public static int RoundToInt(float a_value) { return (int)Math.Round(a_value, MidpointRounding.ToEven); }
        public static float Min(float a_a, float a_b) { return a_a < a_b ? a_a : a_b; }
        public static int Max(int a_a, int a_b) { return a_a > a_b ? a_a : a_b; }
    }

    public static class Random
    {
        static System.Random s_random = new System.Random();

        /// <summary>
        /// Seeding builds a System.Random, so a seed gives that generator's sequence rather than
        /// the numbers Unity would give for the same seed.
        /// </summary>
        public static void InitState(int a_seed) { s_random = new System.Random(a_seed); }

        public static float value { get { return (float)s_random.NextDouble(); } }

        /// <summary>Inclusive of both ends.</summary>
        public static float Range(float a_min, float a_max) { return a_min + (a_max - a_min) * value; }

        /// <summary>The maximum is excluded; an empty range returns the minimum.</summary>
        public static int Range(int a_min, int a_max) { return a_max <= a_min ? a_min : s_random.Next(a_min, a_max); }
    }
}
