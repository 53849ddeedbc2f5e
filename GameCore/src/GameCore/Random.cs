/*
 * Wraps one System.Random instance, which Initialize must create before any other call, and adds
 * float ranges and unit circle samples.
 */
using Microsoft.Xna.Framework;

namespace GameCore
{
    public static class Random
    {
        private static System.Random random;

        public static void Initialize()
        {
            random = new System.Random();
        }

        public static Vector2 InsideUnitCircle
        {
            get
            {
                float rand = NextFloat() * Mathf.PI * 2;
                // Taking the square root of the radius spreads points evenly over the disc's area
                // instead of crowding the centre.
                float dist = Mathf.Sqrt(NextFloat());
                return new Vector2(dist * Mathf.Cos(rand), dist * Mathf.Sin(rand));
            }
        }

        public static Vector2 OnUnitCircle
        {
            get
            {
                Vector2 v = InsideUnitCircle;
                v.Normalize();
                return v;
            }
        }

        public static int Range(int min, int max)
        {
            // max is exclusive: Range(0, 3) returns 0, 1 or 2.
            return random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return (float) random.NextDouble() * (max - min) + min;
        }

        public static float NextFloat()
        {
            return (float) random.NextDouble();
        }
    }
}
