/*
 * Wraps an integer Rectangle as an axis-aligned box for point and overlap tests, and draws it as a
 * pale green gizmo in world space.
 */
using Microsoft.Xna.Framework;

namespace GameCore
{
    public class Bounds : IDrawableGizmo
    {
        private Rectangle rectangle;

        public Bounds(Vector2 min, Vector2 max)
        {
            Vector2 size = max - min;
            // Coordinates and size are truncated to int, so min (0.6, 0) and max (3.4, 2) give X 0
            // and width 2, since the size 2.8 becomes 2.
            rectangle = new Rectangle((int) min.X, (int) min.Y, (int) size.X, (int) size.Y);
        }

        public Bounds(Vector2 center, Vector2 size, Vector2? offset = null)
        {
            rectangle = new Rectangle((int) (center.X - (size.X / 2) + (offset?.X ?? 0)),
                                      (int) (center.Y - (size.Y / 2) + (offset?.Y ?? 0)), (int) size.X, (int) size.Y);
        }

        public bool Contains(Vector2 p)
        {
            return rectangle.Contains(p);
        }

        public bool Contains(Bounds b)
        {
            // True when the boxes overlap at all, not only when b lies fully inside this box.
            return rectangle.Intersects(b.rectangle) || rectangle.Contains(b.rectangle);
        }

        public Vector2 Center
        {
            get => rectangle.Center.ToVector2();
            set => rectangle.Location =
                (value - new Vector2(rectangle.Width / 2f, rectangle.Height / 2f)).ToPoint();
        }

        public void OnDrawGizmos()
        {
            Gizmos.UseWorldMatrix();
            Gizmos.DrawRectangle(rectangle, Color.PaleGreen);
        }
    }
}
