/*
 * Screen reads the window size straight from the graphics device viewport, so Width, Height and
 * Center follow viewport changes. Initialize must run before any of them is read.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    public static class Screen
    {
        static GraphicsDevice graphicsDevice;
        public const int StandardWidth = 1280;
        public const int StandardHeight = 720;

        public static int Width => graphicsDevice.Viewport.Width;
        public static int Height => graphicsDevice.Viewport.Height;
        /// <summary>
        /// For a 1280 by 720 viewport this gives (640, 360).
        /// </summary>
        public static Vector2 Center => new Vector2(Width / 2f, Height / 2f);
        public static float Scale { get; set; }
        public static Viewport Viewport => graphicsDevice.Viewport;

        public static void Initialize(GraphicsDevice graphics)
        {
            graphicsDevice = graphics;
            // Initialize also resets Scale to 1.
            Scale = 1;
        }
    }
}
