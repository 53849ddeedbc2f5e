/*
 * Adds GetAngle, which gives the vector's direction in radians from the positive X axis.
 */
using Microsoft.Xna.Framework;

namespace GameCore
{
    public static class Vector2Extension
    {
        public static float GetAngle(this Vector2 v)
        {
            return Mathf.Atan2(v.Y, v.X);
        }
    }
}
