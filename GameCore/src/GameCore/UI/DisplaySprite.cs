/*
 * DisplaySprite puts a StackedSpriteUI, which is drawn on the UI layer, inside a RectTransform and
 * spins it. Color and DrawScale pass straight through to the inner sprite. Update moves the inner
 * sprite to this rect's position each frame, and enable and disable are mirrored onto it.
 */
using Microsoft.Xna.Framework;

namespace GameCore.UI
{
    public class DisplaySprite : RectTransform
    {
        public Color Color
        {
            get
            {
                return stackedSprite.Color;
            }
            set
            {
                stackedSprite.Color = value;
            }
        }

        public float DrawScale
        {
            get
            {
                return stackedSprite.drawScale;
            }
            set
            {
                stackedSprite.drawScale = value;
            }
        }

        public float rotationSpeed;

        readonly StackedSpriteUI stackedSprite;
        /// <summary>
        /// Computed once in the constructor while drawScale is still 1, so it does not follow later
        /// DrawScale changes.
        /// </summary>
        readonly float layerHeightOffset;

        protected internal override void OnEnable()
        {
            // The null-conditional skips the call when stackedSprite has not been assigned.
            stackedSprite?.SetActive(true);
            base.OnEnable();
        }

        protected internal override void OnDisable()
        {
            stackedSprite?.SetActive(false);
            base.OnDisable();
        }

        public DisplaySprite(TiledTexture tiledTexture)
        {
            stackedSprite = new StackedSpriteUI(tiledTexture);
            // The rect is sized to a single layer.
            Size = tiledTexture.LayerSize;

            // For 11 layers: 7.32 / 3 = 2.44 pixels down.
            layerHeightOffset = stackedSprite.GetLayerHeight() / 3;
        }

        public override void Update()
        {
            stackedSprite.Position = Position + new Vector2(0, layerHeightOffset);
            // Spins with scaled time, so it stops while TimeScale is 0.
            stackedSprite.Rotation += Time.DeltaTime * rotationSpeed;

            base.Update();
        }
    }
}
