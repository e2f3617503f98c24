// Stand-in for the Unity engine: Mathf and Random.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Mathf forwards to System.Math and returns floats. Random wraps one System.Random seeded from
    /// the tick count, and setting seed replaces it with a new generator.
    /// </summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }


        // Critically damped spring towards target over about smoothTime seconds, using Time.deltaTime.
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float dt = Time.deltaTime;
            if (dt <= 0f)
            {
                return current;
            }
            smoothTime = Math.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * dt;
            float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * dt;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float output = target + (change + temp) * decay;
            if (target - current > 0f == output > target)
            {
                output = target;
                currentVelocity = 0f;
            }
            return output;
        }
    }

    public static class Random
    {
        private static int seedValue = Environment.TickCount;
        private static System.Random rng = new System.Random(seedValue);

        public static int seed
        {
            get { return seedValue; }
            set
            {
                seedValue = value;
                rng = new System.Random(value);
            }
        }

        public static float value
        {
            get { return (float)rng.NextDouble(); }
        }

        // min included, max excluded; min when the range is empty.
        public static int Range(int min, int max)
        {
            return max > min ? rng.Next(min, max) : min;
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (float)(rng.NextDouble() * (max - min));
        }
    }
}
