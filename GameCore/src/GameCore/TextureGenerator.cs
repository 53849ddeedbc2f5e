/*
 * TextureGenerator builds two tiny textures once on the graphics device for the shared drawing
 * helpers. Initialize must run before LineTexture or Pixel is read, because both are null until
 * then.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    public static class TextureGenerator
    {
        public static Texture2D LineTexture { get; private set; }
        public static Texture2D Pixel { get; private set; }

        public static void Initialize(GraphicsDevice graphicsDevice)
        {
            LineTexture = CreateLineTexture(graphicsDevice);
            Pixel = CreatePixelTexture(graphicsDevice);
        }

        private static Texture2D CreatePixelTexture(GraphicsDevice graphicsDevice)
        {
            Texture2D texture = new Texture2D(graphicsDevice, 1, 1);
            // A single opaque white texel, which any colour tint can recolour.
            texture.SetData(new[] { Color.White });
            return texture;
        }

        private static Texture2D CreateLineTexture(GraphicsDevice graphicsDevice)
        {
            Texture2D texture = new Texture2D(graphicsDevice, 2, 1);
            // Two texels, white then transparent; Gizmos passes this texture to Line2D for its
            // lines.
            texture.SetData(new[] { Color.White, Color.Transparent });
            return texture;
        }
    }
}
