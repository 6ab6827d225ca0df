// Stands in for the Unity engine: Random (xorshift128 with Unity's Range rules: int max exclusive, float max inclusive).
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State { internal uint s0, s1, s2, s3; }

        static State s_State = Seeded(Environment.TickCount);

        static State Seeded(int seed)
        {
            var s = new State { s0 = (uint)seed };
            s.s1 = s.s0 * 1812433253u + 1u;
            s.s2 = s.s1 * 1812433253u + 1u;
            s.s3 = s.s2 * 1812433253u + 1u;
            return s;
        }
        static uint Next()
        {
            uint t = s_State.s0 ^ (s_State.s0 << 11);
            s_State.s0 = s_State.s1; s_State.s1 = s_State.s2; s_State.s2 = s_State.s3;
            s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
            return s_State.s3;
        }
        static float NextFloat() { return (Next() & 0x7FFFFF) / 8388607f; }

        public static void InitState(int seed) { s_State = Seeded(seed); }
        public static int seed { set { InitState(value); } get { return (int)s_State.s0; } }
        public static State state { get { return s_State; } set { s_State = value; } }
        public static float value { get { return NextFloat(); } }
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min > max) { int t = min; min = max + 1; max = t + 1; }
            return (int)(min + (long)(Next() % (ulong)((long)max - min)));
        }
        public static float Range(float min, float max) { return min + (max - min) * NextFloat(); }
        public static Vector2 insideUnitCircle
        {
            get { float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
        }
        public static Vector3 onUnitSphere
        {
            get { float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); }
        }
        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
        /// <summary>
        /// Gives the same Euler-built rotation as rotation, which is not uniformly distributed,
        /// whereas Unity's rotationUniform gives a rotation with uniform distribution.
        /// </summary>
        public static Quaternion rotationUniform { get { return rotation; } }
        public static Color ColorHSV() { return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f); }
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin = 1f, float alphaMax = 1f)
        {
            var c = Color.HSVToRGB(Range(hueMin, hueMax), Range(saturationMin, saturationMax), Range(valueMin, valueMax), true);
            c.a = Range(alphaMin, alphaMax);
            return c;
        }
    }
}
