// Stand-in for the engine's value types and static helpers (vectors, rotations, colours, maths, time, layers, gravity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0, 0); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }

        public static Vector2 operator *(Vector2 v, float d)
        {
            return new Vector2(v.x * d, v.y * d);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 up
        {
            get { return new Vector3(0, 1, 0); }
        }

        public static Vector3 right
        {
            get { return new Vector3(1, 0, 0); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return a + (b - a) * t;
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public void Scale(Vector3 scale)
        {
            this = Scale(this, scale);
        }

        /// <summary>
        /// A critically damped spring toward the target, reaching it in about smoothTime.
        /// </summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            // Unity's SmoothDamp also limits speed with maxSpeed and stops the result at the
            // target when a step would pass it; this stub does neither.
            var omega = 2f / Math.Max(0.0001f, smoothTime);
            var x = omega * Time.deltaTime;
            var decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            var change = current - target;
            var temp = (currentVelocity + change * omega) * Time.deltaTime;
            currentVelocity = (currentVelocity - temp * omega) * decay;
            return target + (change + temp) * decay;
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        /// <summary>
        /// Degrees; applied about z, then x, then y.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return Axis(0, y) * Axis(1, x) * Axis(2, z);
        }

        private static Quaternion Axis(int axis, float degrees)
        {
            var half = degrees * Mathf.Deg2Rad / 2;
            var s = (float)Math.Sin(half);
            return new Quaternion(axis == 1 ? s : 0, axis == 0 ? s : 0, axis == 2 ? s : 0, (float)Math.Cos(half));
        }

        public Vector3 eulerAngles
        {
            get
            {
                var ex = Math.Asin(Math.Max(-1, Math.Min(1, 2 * (w * x - y * z))));
                var ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                var ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        private static float Degrees(double radians)
        {
            var degrees = (float)(radians * Mathf.Rad2Deg) % 360f;
            return degrees < 0 ? degrees + 360f : degrees;
        }

        /// <summary>
        /// The rotation whose forward (z) axis is the given direction and whose up axis leans to upwards.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            // A zero forward, or one parallel to upwards, gives a zero-length vector, and the
            // division fills the result with NaN; Unity returns the identity rotation for a zero
            // forward.
            var f = forward / forward.magnitude;
            var r = Vector3.Cross(upwards, f);
            r = r / r.magnitude;
            var u = Vector3.Cross(f, r);
            var trace = r.x + u.y + f.z;
            if (trace > 0)
            {
                var s = (float)Math.Sqrt(trace + 1) * 2;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
            }
            if (r.x > u.y && r.x > f.z)
            {
                var s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
                return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                var s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
                return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            var t = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
            return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, t / 4, (r.y - u.x) / t);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black
        {
            get { return new Color(0, 0, 0); }
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Max(float a, float b)
        {
            return Math.Max(a, b);
        }

        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }

        /// <summary>
        /// 1 for zero and positive values, -1 for negative ones.
        /// </summary>
        public static float Sign(float f)
        {
            return f >= 0 ? 1f : -1f;
        }

        public static float Clamp01(float value)
        {
            return Math.Max(0f, Math.Min(1f, value));
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f, MidpointRounding.ToEven);
        }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static float value
        {
            // NextDouble never reaches 1, so neither does this value nor the float Range's max;
            // Unity includes both.
            get { return (float)_random.NextDouble(); }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        /// <summary>
        /// From min up to but not including max.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max > min ? _random.Next(min, max) : min;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Plain fields anyone can write; in Unity time and deltaTime are read-only and set by the
        /// engine.
        /// </summary>
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    public struct LayerMask
    {
        /// <summary>
        /// The layer names by number, filled by the host as a project's settings would.
        /// </summary>
        public static readonly string[] LayerNames = new string[32];

        public int value;

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(LayerNames, layerName);
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }
}
