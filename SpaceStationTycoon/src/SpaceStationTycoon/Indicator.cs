/*
 * Screen-space marker that follows a world Transform. Each Update converts the target's position,
 * plus an offset scaled by camera zoom, to viewport coordinates, optionally clamps it inside
 * screen margins and moves the image there. When the target point is off screen, a separate
 * direction icon appears beside the marker, pointing toward the target. The marker can blink, and
 * Draw skips the image during the hidden half of each blink.
 */
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace SpaceStationTycoon
{
    class Indicator : Image
    {
        private readonly Transform target;
        public float blinkDuration = .75f;

        private Vector2 offset = Vector2.Zero;
        private bool textureVisible = true;
        private float blinkTime;

        public bool blink = false;
        public bool blinkOffScreen = true;

        const int SCREEN_MARGIN_X = 48;
        const int SCREEN_MARGIN_TOP = 78;
        const int SCREEN_MARGIN_BOTTOM = 90;
        const int DIRECTION_ICON_MARGIN = 24;

        public bool stayOnScreen = false;

        private readonly Image directionIcon;

        public Indicator(Texture2D texture, Transform target, Vector2? offset = null) : base(texture)
        {
            layer = (int)Scene.Layer.SubUI;
            directionIcon = new Image(Scene.Assets.GetAsset<Texture2D>("directionIcon")) { Layer = (int)Scene.Layer.SubUI };
            this.target = target;
            this.offset = offset ?? Vector2.Zero;

            blinkTime = blinkDuration;
        }

        public override void Update()
        {
            // Zoom is clamped to 0 to 1 before scaling the offset, so zooming in past 1 keeps the
            // full offset while zooming out shrinks it; a zoom of 0.5 halves it.
            var targetPoint = Camera.WorldToViewportPoint(target.Position + (offset * Mathf.Clamp01(Camera.main.Zoom)));
            // Checked before clamping, so a stayOnScreen marker still knows when its target is off
            // screen.
            var isOnScreen = IsOnScreen(targetPoint);

            if (stayOnScreen)
            {
                targetPoint.X = Mathf.Clamp(targetPoint.X, SCREEN_MARGIN_X, Screen.Width - SCREEN_MARGIN_X);
                targetPoint.Y = Mathf.Clamp(targetPoint.Y, SCREEN_MARGIN_TOP, Screen.Height - SCREEN_MARGIN_BOTTOM);
            }

            Position = targetPoint;

            if (blink)
            {
                // Unscaled time keeps the blink going whatever the game's time scale; with the
                // default 0.75 the image flips every 0.75 seconds.
                blinkTime -= Time.UnscaledDeltaTime;
                if (blinkTime <= 0f)
                {
                    textureVisible = !textureVisible;
                    blinkTime = blinkDuration;
                }
            }

            directionIcon.SetActive(!isOnScreen);
            if (!isOnScreen)
            {
                if (!blinkOffScreen) textureVisible = true;

                // Direction from the marker's own world position toward the target; the icon sits
                // 24 units along it, rotated to face the target.
                var direction = target.Position - Camera.ViewportToWorldPoint(targetPoint);
                direction.Normalize();
                directionIcon.Position = Position + (direction * DIRECTION_ICON_MARGIN);
                directionIcon.Rotation = direction.GetAngle();
            }

            base.Update();
        }

        private bool IsOnScreen(Vector2 position)
        {
            return position.X >= 0 &&
                   position.X <= Screen.Width &&
                   position.Y >= 0 &&
                   position.Y <= Screen.Height;
        }

        protected override void OnDisable()
        {
            directionIcon.SetActive(false);
            base.OnDisable();
        }

        protected override void OnEnable()
        {
            // Each re-enable restarts the blink cycle in its visible state.
            blinkTime = blinkDuration;
            textureVisible = true;
            base.OnEnable();
        }

        public override void Destroy(float delay = 0)
        {
            directionIcon.Destroy(delay);
            base.Destroy(delay);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (textureVisible) base.Draw(spriteBatch);
        }
    }
}
