/*
 * Gizmos holds a shared sprite batch, font and transform matrix for debug drawing of lines,
 * rectangles, crosses, textures and text. Each draw call transforms its points by the current
 * matrix and then draws through the batch, so a batch must already be begun; SceneManager begins
 * one around OnDrawGizmos. The matrix is shared state: any caller that switches it with
 * UseScreenMatrix changes it for every later gizmo call until UseWorldMatrix is called again. Only
 * positions are transformed, never sizes or line thickness.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    public static class Gizmos
    {
        static SpriteBatch spriteBatch;
        static SpriteFont font;

        /// <summary>
        /// Matrix applied to every gizmo point; Matrix is a value type, so this is a copy taken
        /// when UseWorldMatrix or UseScreenMatrix runs.
        /// </summary>
        public static Matrix matrix;

        /// <summary>
        /// Read by SceneManager.DrawScenes to decide whether the gizmo pass runs at all.
        /// </summary>
        public static bool enabled = false;

        public static class Icons
        {
            public static Texture2D audioSourceIcon;
            public static Texture2D particleSystemIcon;
        }

        /// <summary>
        /// Must run before any draw call, because the draw methods use the stored batch and font;
        /// it also takes the first matrix snapshot from Camera.main.
        /// </summary>
        public static void Initialize(SpriteBatch spriteBatch, SpriteFont font, bool enable = false)
        {
            Gizmos.spriteBatch = spriteBatch;
            Gizmos.font = font;

            UseWorldMatrix();

            enabled = enable;
        }

        //use gizmos as world coordinates
        public static void UseWorldMatrix()
        {
            // Takes the camera matrix as it is now, so later camera moves are only picked up when
            // this is called again.
            matrix = Camera.main.WorldToScreenMatrix;
        }

        //use gizmos as screen coordinates
        public static void UseScreenMatrix()
        {
            matrix = Matrix.Identity;
        }

        public static void DrawLine(Vector2 start, Vector2 end, Color color, int thickness = 1, int dashSize = 0)
        {
            // Both endpoints are mapped into screen space here, so the thickness and dash size
            // stay in screen pixels whatever the camera zoom.
            Line2D.Draw(spriteBatch, TextureGenerator.LineTexture, Vector2.Transform(start, matrix), Vector2.Transform(end, matrix), color, thickness, dashSize);
        }

        public static void DrawRectangle(Rectangle rectangle, Color color, int thickness = 1, int dashSize = 0)
        {
            // Corners are listed in winding order so that consecutive points form the four edges.
            Vector2[] points = new[]
            {
                new Vector2(rectangle.Left, rectangle.Top),
                new Vector2(rectangle.Right, rectangle.Top),
                new Vector2(rectangle.Right, rectangle.Bottom),
                new Vector2(rectangle.Left, rectangle.Bottom)
            };

            for (int i = 0; i < points.Length; i++)
            {
                // The modulo closes the outline: for i = 3 the end point is points[0].
                DrawLine(points[i], points[(i + 1) % points.Length], color, thickness, dashSize);
            }
        }

        public static void DrawCross(Vector2 pos, int radius, Color color, int thickness = 1, int dashSize = 0)
        {
            // Horizontal and vertical strokes each span 2 * radius, centred on pos.
            DrawLine(pos - Vector2.UnitX * radius, pos + Vector2.UnitX * radius, color, thickness, dashSize);
            DrawLine(pos + Vector2.UnitY * radius, pos - Vector2.UnitY * radius, color, thickness, dashSize);
        }

        public static void DrawTexture(Texture2D texture, Vector2 pos, Vector2? offset = null, Color? color = null)
        {
            Vector2 transformedPos = Vector2.Transform(pos, matrix);

            // The default origin is the texture centre, using integer halves: a 15 by 9 texture
            // gives (7, 4).
            Vector2 offsetValue = offset ?? new Vector2(texture.Width / 2, texture.Height / 2);
            Color colorValue = color ?? Color.White;

            // The destination rectangle keeps the texture's own pixel size, so only its position
            // follows the matrix and it is drawn at layer depth 1.
            spriteBatch.Draw(texture, new Rectangle((int)transformedPos.X, (int)transformedPos.Y, texture.Width, texture.Height), null, colorValue, 0, offsetValue, SpriteEffects.None, 1);
        }

        public static void DrawText(Vector2 position, string text, Color? color = null)
        {
            Color iconColor = color ?? Color.White;

            // Text is drawn unscaled with its top-left corner at the transformed position.
            spriteBatch.DrawString(font, text, Vector2.Transform(position, matrix), iconColor, 0, Vector2.Zero, Vector2.One, SpriteEffects.None, 1);
        }
    }
}
