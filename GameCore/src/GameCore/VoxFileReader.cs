/*
 * VoxFileReader is a content pipeline reader that builds a TiledTexture from, in order, a Vector2
 * layer size, an Int32 layer count and a Texture2D object; the writer must emit the same order. It
 * ignores existingInstance and always returns a new instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    public class VoxFileReader : ContentTypeReader<TiledTexture>
    {
        protected override TiledTexture Read(ContentReader input, TiledTexture existingInstance)
        {
            Vector2 layerSize = input.ReadVector2();
            int layerCount = input.ReadInt32();

            Texture2D texture = input.ReadObject<Texture2D>();

            return new TiledTexture(texture, layerSize, layerCount);
        }
    }
}
