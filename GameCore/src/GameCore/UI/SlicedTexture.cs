/*
 * SlicedTexture splits a texture into nine source rectangles for nine-slice drawing, using min and
 * max as the pixel corners of the inner region. The slices are stored in row-major order: top row
 * 0 to 2, middle row 3 to 5, bottom row 6 to 8. For a 32 by 32 texture with min (8, 8) and max
 * (24, 24), corner 0 covers 8 by 8, edge 1 covers 16 by 8, centre 4 covers 16 by 16, and corner 8
 * starts at (24, 24) with size 8 by 8.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore.UI
{
    public class SlicedTexture
    {
        internal Slice[] Slices { get; private set; }

        public Texture2D Texture { get; }

        public SlicedTexture(Texture2D texture, Vector2 min, Vector2 max)
        {
            Texture = texture;
            Slice(texture, min, max);
        }

        public Vector2 GetSize()
        {
            // Returns the full texture size, not the inner region.
            return new Vector2(Texture.Width, Texture.Height);
        }

        void Slice(Texture2D texture, Vector2 min, Vector2 max)
        {
            Slices = new Slice[9];
            //tl
            Slices[0] = new Slice()
            {
                min = Vector2.Zero,
                max = min,
            };
            //tm
            Slices[1] = new Slice()
            {
                min = new Vector2(min.X, 0),
                max = new Vector2(max.X, min.Y),
            };
            //tr
            Slices[2] = new Slice()
            {
                min = new Vector2(max.X, 0),
                max = new Vector2(texture.Width, min.Y),
            };
            //ml
            Slices[3] = new Slice()
            {
                min = new Vector2(0, min.Y),
                max = new Vector2(min.X, max.Y),
            };
            //mm
            Slices[4] = new Slice()
            {
                min = min,
                max = max,
            };
            //mr
            Slices[5] = new Slice()
            {
                min = new Vector2(max.X, min.Y),
                max = new Vector2(texture.Width, max.Y),
            };
            //bl
            Slices[6] = new Slice()
            {
                min = new Vector2(0, max.Y),
                max = new Vector2(min.X, texture.Height),
            };
            //bm
            Slices[7] = new Slice()
            {
                min = new Vector2(min.X, max.Y),
                max = new Vector2(max.X, texture.Height),
            };
            //br
            Slices[8] = new Slice()
            {
                min = max,
                max = new Vector2(texture.Width, texture.Height),
            };

            // Assigning fields inside foreach works because Slice is a class, so each loop
            // variable refers to the stored element.
            foreach (Slice slice in Slices)
            {
                // Sizes are absolute differences truncated to int, while the rectangle starts at
                // min.
                slice.width = (int)Mathf.Abs((slice.max - slice.min).X);
                slice.height = (int)Mathf.Abs((slice.max - slice.min).Y);
                slice.sourceRectangle = new Rectangle((int)slice.min.X, (int)slice.min.Y, slice.width, slice.height);
            }
        }
    }

    /// <summary>
    /// One region of the nine, holding its corners, its integer size and the matching source
    /// rectangle.
    /// </summary>
    internal class Slice
    {
        public Vector2 min, max;
        public int width, height;
        public Rectangle sourceRectangle;
    }
}
