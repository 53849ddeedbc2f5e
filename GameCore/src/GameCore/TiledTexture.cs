/*
 * TiledTexture is an immutable description of one texture holding LayerCount slices of size
 * LayerSize, laid side by side horizontally as StackedSprite's source rectangles read them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    public class TiledTexture
    {
        public Texture2D Texture { get; }
        public Vector2 LayerSize { get; }
        public int LayerCount { get; }

        public TiledTexture(Texture2D texture, Vector2 layerSize, int layerCount)
        {
            this.Texture = texture;
            this.LayerSize = layerSize;
            this.LayerCount = layerCount;
        }
    }
}
