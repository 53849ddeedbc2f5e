/*
 * Adds GetSize to Texture2D, which returns its width and height in pixels as a Vector2.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    public static class Texture2DExtension
    {
        public static Vector2 GetSize(this Texture2D texture2D)
        {
            return new Vector2(texture2D.Width, texture2D.Height);
        }
    }
}
