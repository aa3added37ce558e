// Stand-in for the Unity engine's math types (UnityEngine): vectors, colours, rects, rotations and
// curves, with the members the project's code calls. Not the engine rebuilt.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Clamp(float p_value, float p_min, float p_max)
        {
            return Math.Min(Math.Max(p_value, p_min), p_max);
        }

        public static float Clamp01(float p_value)
        {
            return Clamp(p_value, 0f, 1f);
        }

        public static int RoundToInt(float p_value)
        {
            return (int)Math.Round(p_value, MidpointRounding.ToEven);
        }

        public static float LerpUnclamped(float p_a, float p_b, float p_t)
        {
            return p_a + (p_b - p_a) * p_t;
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float p_x, float p_y)
        {
            x = p_x;
            y = p_y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }

        public static Vector2 operator +(Vector2 p_a, Vector2 p_b) { return new Vector2(p_a.x + p_b.x, p_a.y + p_b.y); }
        public static Vector2 operator -(Vector2 p_a, Vector2 p_b) { return new Vector2(p_a.x - p_b.x, p_a.y - p_b.y); }
        public static Vector2 operator *(Vector2 p_a, float p_d) { return new Vector2(p_a.x * p_d, p_a.y * p_d); }
        public static Vector2 operator *(float p_d, Vector2 p_a) { return p_a * p_d; }

        public static Vector2 LerpUnclamped(Vector2 p_a, Vector2 p_b, float p_t)
        {
            return p_a + (p_b - p_a) * p_t;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float p_x, float p_y, float p_z)
        {
            x = p_x;
            y = p_y;
            z = p_z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z); }
        public static Vector3 operator -(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z); }
        public static Vector3 operator *(Vector3 p_a, float p_d) { return new Vector3(p_a.x * p_d, p_a.y * p_d, p_a.z * p_d); }

        public static Vector3 LerpUnclamped(Vector3 p_a, Vector3 p_b, float p_t)
        {
            return p_a + (p_b - p_a) * p_t;
        }

        public static Vector3 Lerp(Vector3 p_a, Vector3 p_b, float p_t)
        {
            return LerpUnclamped(p_a, p_b, Mathf.Clamp01(p_t));
        }
    }

    /// <summary>A rotation, held as its Euler angles.</summary>
    public struct Quaternion
    {
        /// <summary>
        /// Held as given, so Euler(0, 0, -90).eulerAngles reads back (0, 0, -90); Unity keeps four
        /// quaternion components and reads angles back between 0 and 360, as (0, 0, 270).
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion Euler(float p_x, float p_y, float p_z)
        {
            return new Quaternion { eulerAngles = new Vector3(p_x, p_y, p_z) };
        }
    }

    public struct Rect
    {
        public Rect(float p_x, float p_y, float p_width, float p_height)
        {
            x = p_x;
            y = p_y;
            width = p_width;
            height = p_height;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float p_r, float p_g, float p_b, float p_a = 1f)
        {
            r = p_r;
            g = p_g;
            b = p_b;
            a = p_a;
        }

        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }

        public static Color Lerp(Color p_a, Color p_b, float p_t)
        {
            p_t = Mathf.Clamp01(p_t);
            return new Color(Mathf.LerpUnclamped(p_a.r, p_b.r, p_t), Mathf.LerpUnclamped(p_a.g, p_b.g, p_t), Mathf.LerpUnclamped(p_a.b, p_b.b, p_t), Mathf.LerpUnclamped(p_a.a, p_b.a, p_t));
        }

        /// <summary>
        /// Prints the default float format, as RGBA(1, 1, 1, 1) for white, where Unity prints three
        /// decimals, as RGBA(1.000, 1.000, 1.000, 1.000).
        /// </summary>
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    /// <summary>A curve between two keys; EaseInOut's keys have flat tangents, so it follows a smoothstep.</summary>
    public class AnimationCurve
    {
        private float m_timeStart;
        private float m_valueStart;
        private float m_timeEnd;
        private float m_valueEnd;

        public static AnimationCurve EaseInOut(float p_timeStart, float p_valueStart, float p_timeEnd, float p_valueEnd)
        {
            return new AnimationCurve { m_timeStart = p_timeStart, m_valueStart = p_valueStart, m_timeEnd = p_timeEnd, m_valueEnd = p_valueEnd };
        }

        public float Evaluate(float p_time)
        {
            float l_t = Mathf.Clamp01((p_time - m_timeStart) / (m_timeEnd - m_timeStart));
            return Mathf.LerpUnclamped(m_valueStart, m_valueEnd, l_t * l_t * (3f - 2f * l_t));
        }
    }
}
