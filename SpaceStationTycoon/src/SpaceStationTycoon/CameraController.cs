/*
 * Pans and zooms the scene camera each frame from WASD keys, the screen edges, a mouse-button-2
 * drag and the mouse wheel. Update first builds a unit direction, scales it by unscaled frame time
 * and movementSpeed, then pulls the camera back inside a circle of radius MAX_RADIUS around the
 * origin. The constructor stores the object in the static Instance, so the most recently built
 * controller is the one reachable there.
 */
using GameCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SpaceStationTycoon
{
    class CameraController : GameObject
    {
        readonly Camera camera;
        Vector2 movement;

        const float SCROLL_SPEED = 0.1f,
            SCREEN_MOVE_MARGIN = 1,
            MAX_RADIUS = 6500f,
            MAX_RADIUS_SQUARED = MAX_RADIUS * MAX_RADIUS,
            MIN_ZOOM = 0.3f;

        public static CameraController Instance { get; private set; }

        public float movementSpeed = 600f;
        public bool screenEdgeMove = true;

        Vector2 mouseDragOrigin;

        public CameraController(Camera camera)
        {
            Instance = this;

            this.camera = camera;
        }

        public override void Update()
        {
            movement = Vector2.Zero;

            // The else-if gives left priority: holding A and D together moves left only; W over S
            // works the same way below.
            if (Input.GetKey(Keys.A) || screenEdgeMove && Input.MousePosition.X <= SCREEN_MOVE_MARGIN)
            {
                movement += -Vector2.UnitX;
            }
            else if (Input.GetKey(Keys.D) || screenEdgeMove && Input.MousePosition.X >= Screen.Width - SCREEN_MOVE_MARGIN)
            {
                movement += Vector2.UnitX;
            }

            if (Input.GetKey(Keys.W) || screenEdgeMove && Input.MousePosition.Y <= SCREEN_MOVE_MARGIN)
            {
                movement += -Vector2.UnitY;
            }
            else if (Input.GetKey(Keys.S) || screenEdgeMove && Input.MousePosition.Y >= Screen.Height - SCREEN_MOVE_MARGIN)
            {
                movement += Vector2.UnitY;
            }

            // Normalising keeps diagonals at the same speed: (1,1) becomes about (0.707,0.707).
            if (movement != Vector2.Zero)
                movement.Normalize();

            if (Input.GetKey(Keys.LeftShift))
            {
                // Applied after normalising, so boosted speed is 5 × 600 = 3000 units per second.
                movement *= 5f;
            }

            // While button 2 is held, the normalised drag direction replaces keyboard movement and
            // the Shift boost. Speed therefore does not depend on how far the mouse was dragged.
            if(Input.GetMouseButtonDown(2))
            {
                mouseDragOrigin = Input.MousePosition;
            }
            else if(Input.GetMouseButton(2))
            {
                Vector2 drag = Input.MousePosition - mouseDragOrigin;

                if (drag != Vector2.Zero)
                    drag.Normalize();

                movement = drag;
            }

            camera.Position += movement * Time.UnscaledDeltaTime * movementSpeed;

            // Clamps to the circle edge: position (6000,3000) has length about 6708, so it is
            // scaled back to about (5814,2907).
            if (camera.Position.LengthSquared() > MAX_RADIUS_SQUARED)
            {
                Vector2 dir = camera.Position;
                dir.Normalize();

                camera.Position = dir * MAX_RADIUS;
            }
            // Each wheel notch changes zoom by 0.1. Only zooming out goes through the clamp, so
            // 0.35 becomes 0.3, not 0.25.
            if (Input.MouseWheel > 0)
            {
                camera.Zoom += SCROLL_SPEED;
            }
            else if (Input.MouseWheel < 0)
            {
                camera.Zoom = Mathf.Clamp(camera.Zoom - SCROLL_SPEED, MIN_ZOOM, Camera.MAX_ZOOM);
            }

            base.Update();
        }
    }
}
