/*
 * StackedSprite draws a TiledTexture as a stack of slices, each drawn slightly higher than the one
 * before so the slices read as a single upright object. Update eases a spacing value toward a
 * spread or closed state from two keys. GetDepth gives each slice a sort depth from its screen
 * height and index, and Draw issues one sprite per layer using that depth.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameCore
{
    public class StackedSprite : Transform
    {
        public TiledTexture TiledTexture { get; set; }
        public Color Color { get; set; }

        public override bool IsVisible
        {
            get
            {
                // The culling box is widened by the layer diagonal on every side, and by
                // LayerCount extra pixels at the bottom for the stack's height.
                Vector2 cameraPos = Camera.WorldToViewportPoint(Position);
                float offset = TiledTexture.LayerSize.Length();
                if (cameraPos.X < -offset || cameraPos.X > Screen.Width + offset || cameraPos.Y < -offset || cameraPos.Y > Screen.Height + offset + TiledTexture.LayerCount) { return false; }
                else { return true; }
            }
        }

        public StackedSprite(TiledTexture tiledTexture)
        {
            TiledTexture = tiledTexture;
            Color = Color.White;
        }

        private float layerOffset;
        private bool separating;

        public float drawScale = 1;

        public override void Update()
        {
            // The period key starts spreading the layers apart and the comma key closes them
            // again; the state persists between frames.
            if (Input.GetKeyDown(Keys.OemPeriod))
                separating = true;
            if (Input.GetKeyDown(Keys.OemComma))
                separating = false;

            if (separating)
            {
                // Each frame moves layerOffset toward 10 by a fraction of UnscaledDeltaTime * 10,
                // so the easing keeps running when TimeScale is 0.
                layerOffset = Mathf.Lerp(layerOffset, 10, Time.UnscaledDeltaTime * 10);
            }
            else
            {
                layerOffset = Mathf.Lerp(layerOffset, 0, Time.UnscaledDeltaTime * 10);
            }

            base.Update();
        }

        public virtual float GetDepth(int layerIndex)
        {
            // Depth grows with the sprite's screen Y and with the layer index. With Screen.Height
            // 720 and a viewport Y of 360, layer 0 gives (180 + 360) / 1080 = 0.5.
            return (Screen.Height / 4 + Camera.WorldToViewportPoint(Position).Y + layerIndex * 0.732f) / (Screen.Height * 1.5f);
        }

        public float GetLayerHeight()
        {
            // The height of the top slice above the base when the layers are closed: 11 layers at
            // drawScale 1 give 10 * 0.732 = 7.32.
            return (TiledTexture.LayerCount - 1) * 0.732f * drawScale;
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < TiledTexture.LayerCount; i++)
            {
                // Layer i is taken from the i-th LayerSize-wide column of the texture, so with
                // 16-pixel layers layer 2 starts at x = 32. It is drawn i * (0.732 + layerOffset)
                // * drawScale pixels higher, rotated about its centre.
                spriteBatch.Draw(TiledTexture.Texture, new Rectangle((int)Position.X, (int)(Position.Y - (i * (0.732f + layerOffset)) * drawScale), (int)(TiledTexture.LayerSize.X * drawScale), (int)(TiledTexture.LayerSize.Y * drawScale)), new Rectangle((int)TiledTexture.LayerSize.X * i, 0, (int)TiledTexture.LayerSize.X, (int)TiledTexture.LayerSize.Y), Color, Rotation, new Vector2(TiledTexture.LayerSize.X / 2, TiledTexture.LayerSize.Y / 2), SpriteEffects.None, GetDepth(i));
            }
        }
    }
}
