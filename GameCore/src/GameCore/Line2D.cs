/*
 * Draws a straight, optionally dashed line between two world points by stretching and rotating a
 * single texture; the static Draw can also be used without an instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    public class Line2D : Transform
    {
        public Vector2 start;
        public Vector2 end;
        public Color color;
        public int thickness = 1;
        public int dashSize;

        private readonly Texture2D texture;

        public Line2D()
        {
            color = Color.White;
            thickness = 1;
            dashSize = 0;
            texture = TextureGenerator.LineTexture;
        }

        public override bool IsVisible
        {
            get
            {
                var startPos = Camera.WorldToViewportPoint(start);
                var endPos = Camera.WorldToViewportPoint(end);
                // Visible when the bounding box of both endpoints in viewport space overlaps the
                // screen, even if the segment itself misses the screen.
                return Mathf.Max(startPos.X, endPos.X) >= 0 && Mathf.Min(startPos.X, endPos.X) <= Screen.Width &&
                       Mathf.Max(startPos.Y, endPos.Y) >= 0 && Mathf.Min(startPos.Y, endPos.Y) <= Screen.Height;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Draw(spriteBatch, texture, start, end, color, thickness, dashSize);
            base.Draw(spriteBatch);
        }

        public static void Draw(SpriteBatch spriteBatch, Texture2D texture, Vector2 start, Vector2 end, Color color,
            int thickness = 1, int dashSize = 0)
        {
            var edge = end - start;
            // The destination is a rectangle as long as the edge and as tall as the thickness,
            // anchored at start and rotated by the edge's angle.
            spriteBatch.Draw(texture, new Rectangle((int) start.X, (int) start.Y, (int) edge.Length(), thickness),
                             new Rectangle(0, 0,
                                           dashSize == 0 ? 1 : (int) edge.Length() / dashSize, 1),
                             color, Mathf.Atan2(edge.Y, edge.X),
                             new Vector2(0, thickness == 1 ? 0f : 0.5f),
                             SpriteEffects.None, 0);
        }
    }
}
