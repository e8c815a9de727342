/*
 * Provides shared math helpers, a seeded random type and an integer hash for short codes. Utils
 * holds stateless clamp, rounding, interpolation and easing functions, several of them float
 * extension methods. MyRandom only passes its seed on to System.Random. MyHash runs a value
 * through one mixing step and then either masks it to a non-negative int or spells it out in a
 * 32-character alphabet.
 */
using UnityEngine;

namespace EldaLia
{
    // 共用的數學工具 (Functions, Drawer, JewelryDrawer, TimeInterval 以 using Utils = EldaLia.Utils 取用)
    public static class Utils
    {
        public static readonly Vector3 Y_AXIS = new Vector3(0f, 1f, 0f);
        public static readonly Vector3 Z_AXIS = new Vector3(0f, 0f, 1f);

        /// <summary>
        /// On a tie, both Max and Min return a.
        /// </summary>
        public static T Max<T>(T a, T b) where T : System.IComparable<T> { return a.CompareTo(b) >= 0 ? a : b; }
        public static T Min<T>(T a, T b) where T : System.IComparable<T> { return a.CompareTo(b) <= 0 ? a : b; }
        public static float Min(this float a, float b) { return a <= b ? a : b; }
        public static int Abs(int v) { return v < 0 ? -v : v; }
        public static float Abs(float v) { return v < 0f ? -v : v; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }

        public static float Floor(float v) { return (float)System.Math.Floor(v); }
        /// <summary>
        /// Floors toward negative infinity, so -1.5 gives -2.
        /// </summary>
        public static int FloorToInt(float v) { return (int)System.Math.Floor(v); }
        /// <summary>
        /// Halves round to even: 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public static int RoundToInt(float v) { return (int)System.Math.Round(v, System.MidpointRounding.ToEven); }
        public static int CeilToInt(float v) { return (int)System.Math.Ceiling(v); }
        public static float Pow(float v, float p) { return (float)System.Math.Pow(v, p); }

        public static float Saturate(this float v) { return Clamp(v, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        public static Color Lerp(Color a, Color b, float t)
        {
            return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }
        // t 以 k 次方由 a 趨近 b
        public static float PowLerp(float a, float b, float t, float k) { return Lerp(a, b, 1f - Pow(1f - Saturate(t), k)); }
        /// <summary>
        /// When min equals max, this becomes a step at max instead of dividing by zero.
        /// </summary>
        public static float LinearStep(float v, float min, float max) { return max == min ? (v >= max ? 1f : 0f) : Saturate((v - min) / (max - min)); }
        /// <summary>
        /// Example: t 0.5 gives 0.5, and the curve's slope is 0 at both ends.
        /// </summary>
        public static float SmoothStep(float t) { t = Saturate(t); return t * t * (3f - 2f * t); }
        public static float SmootherStep(float t) { t = Saturate(t); return t * t * t * (t * (t * 6f - 15f) + 10f); }
        // 先快後慢的阻尼曲線, 0 -> 1
        public static float DampCurve(this float t) { t = Saturate(t); return 1f - (1f - t) * (1f - t); }

        /// <summary>
        /// The 0.0001 tolerance is absolute and does not scale with the size of the values.
        /// </summary>
        public static bool NearlyEqualTo(float a, float b) { return Abs(a - b) < 0.0001f; }
        public static bool NearlyEqualTo(Vector3 a, Vector3 b) { return NearlyEqualTo(a.x, b.x) && NearlyEqualTo(a.y, b.y) && NearlyEqualTo(a.z, b.z); }

        public static Vector2 Mul(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
        public static Vector3 ToVector3(this float v) { return new Vector3(v, v, v); }
        public static Vector3 ToVector3(Vector2 v, float z) { return new Vector3(v.x, v.y, z); }
        /// <summary>
        /// Averages x and y; z plays no part.
        /// </summary>
        public static float XYToFloat(Vector3 v) { return (v.x + v.y) * 0.5f; }
        public static float ToFloat(this Vector3 v) { return XYToFloat(v); }
    }

    // 以種子決定序列的亂數 (戰鬥、掉寶, 客戶端與伺服器相同)
    public class MyRandom : System.Random
    {
        public MyRandom() : base() { }
        public MyRandom(int seed) : base(seed) { }
    }

    public static class MyHash
    {
        const string c_codeChars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        // 可逆的 32 位元混合, 不同輸入必得不同輸出
        static uint Mix(uint x)
        {
            x ^= x >> 16; x *= 0x7feb352dU;
            x ^= x >> 15; x *= 0x846ca68bU;
            x ^= x >> 16;
            return x;
        }

        /// <summary>
        /// Masking the top bit keeps the result between 0 and int.MaxValue, so two inputs can share
        /// a result.
        /// </summary>
        public static int HashIntToInt(int value) { return (int)(Mix((uint)value) & 0x7fffffff); }

        // 邀請碼: 七個字元
        public static string HashIntToString(int value)
        {
            uint h = Mix((uint)value);
            char[] code = new char[7];
            // Each character takes the lowest 5 bits of h. Seven characters cover 35 bits, so the
            // last one sees only the top 2 bits of the 32-bit hash and is always one of the first
            // four alphabet characters.
            for (int i = 0; i < code.Length; ++i)
            {
                code[i] = c_codeChars[(int)(h % 32)];
                h /= 32;
            }
            return new string(code);
        }
    }
}
