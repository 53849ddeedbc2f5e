/*
 * Float wrappers over System.Math for engine and game code. Most methods call the matching
 * System.Math method and cast the double result back to float, while Clamp, Clamp01, Lerp and Map
 * compute directly in float.
 */
namespace GameCore
{
    /// <summary>
    ///     Float versions of the math functions used by the engine and the game.
    /// </summary>
    public static class Mathf
    {
        public const float PI = (float) System.Math.PI;
        /// <summary>
        /// One full turn, 2π radians.
        /// </summary>
        public const float PI2 = PI * 2;
        /// <summary>
        /// Multiply degrees by this to get radians, e.g. 90 * Deg2Rad ≈ 1.5708.
        /// </summary>
        public const float Deg2Rad = PI / 180f;

        public static float Abs(float value)
        {
            return System.Math.Abs(value);
        }

        public static float Atan2(float y, float x)
        {
            return (float) System.Math.Atan2(y, x);
        }

        public static float Ceil(float value)
        {
            return (float) System.Math.Ceiling(value);
        }

        public static float Floor(float value)
        {
            return (float) System.Math.Floor(value);
        }

        public static float Clamp(float value, float min, float max)
        {
            // min is tested before max, so with min > max, Clamp(5, 10, 0) returns 10.
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0, 1);
        }

        public static float Cos(float value)
        {
            return (float) System.Math.Cos(value);
        }

        public static float Sin(float value)
        {
            return (float) System.Math.Sin(value);
        }

        /// <summary>
        ///     Interpolates from a to b; t is clamped to 0..1.
        /// </summary>
        public static float Lerp(float a, float b, float t)
        {
            // Because t is clamped first, Lerp(10, 20, 1.5f) gives 20, not 25.
            return a + (b - a) * Clamp01(t);
        }

        /// <summary>
        ///     Maps a value from the range fromMin..fromMax to the range toMin..toMax.
        /// </summary>
        public static float Map(float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            // Not clamped: Map(5, 0, 10, 100, 200) = 100 + 0.5 * 100 = 150, and inputs outside
            // fromMin..fromMax map outside toMin..toMax. fromMin must differ from fromMax.
            return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
        }

        public static float Max(float a, float b)
        {
            return System.Math.Max(a, b);
        }

        public static float Min(float a, float b)
        {
            return System.Math.Min(a, b);
        }

        public static float Pow(float value, float power)
        {
            return (float) System.Math.Pow(value, power);
        }

        public static float Sqrt(float value)
        {
            return (float) System.Math.Sqrt(value);
        }
    }
}
