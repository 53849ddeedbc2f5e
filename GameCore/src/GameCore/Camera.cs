/*
 * Holds a 2D camera whose world-to-screen matrix is rebuilt on each update from its position, zoom
 * and viewport, and exposes static point conversions through the main camera. The first camera
 * built, or any later one built with isMainCamera set, becomes main.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    public class Camera : GameObject
    {
        public const float MAX_ZOOM = 1.5f;
        public const float MIN_ZOOM = 0.1f;

        public static Camera main;
        private float zoom = 1.0f;

        public Camera(Viewport viewport, bool isMainCamera = false)
        {
            Viewport = viewport;
            Position = Vector2.Zero;
            UpdateMatrices();

            if (main == null || isMainCamera)
            {
                main = this;
            }
        }

        public Viewport Viewport { get; set; }
        public Matrix WorldToScreenMatrix { get; set; }
        public Matrix ScreenToWorldMatrix { get; set; }
        
        public Vector2 Position { get; set; }

        public float Zoom
        {
            get => zoom;
            // Values are clamped, so setting 2 stores 1.5 and setting 0 stores 0.1.
            set => zoom = MathHelper.Clamp(value, MIN_ZOOM, MAX_ZOOM);
        }


        public override void Update()
        {
            UpdateMatrices();
        }

        private void UpdateMatrices()
        {
            // Moves Position to the origin, scales by Zoom, then shifts to the viewport centre
            // divided by Screen.Scale, so Position appears in the middle of the screen.
            WorldToScreenMatrix = Matrix.CreateTranslation(-Position.X, -Position.Y, 0) *
                                  Matrix.CreateScale(Zoom, Zoom, 1) *
                                  Matrix.CreateTranslation(Viewport.Width / (2 * Screen.Scale),
                                                           Viewport.Height / (2 * Screen.Scale), 0);

            // Kept as the exact inverse so that ViewportToWorldPoint undoes WorldToViewportPoint.
            ScreenToWorldMatrix = Matrix.Invert(WorldToScreenMatrix);
        }

        public static Vector2 ViewportToWorldPoint(Vector2 screenPosition)
        {
            return Vector2.Transform(screenPosition, main.ScreenToWorldMatrix);
        }

        public static Vector2 WorldToViewportPoint(Vector2 worldPosition)
        {
            return Vector2.Transform(worldPosition, main.WorldToScreenMatrix);
        }
    }
}
