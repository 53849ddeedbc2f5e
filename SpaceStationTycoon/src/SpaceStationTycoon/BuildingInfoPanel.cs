/*
 * Shows a small floating panel with a building's name and health, created when a building is
 * clicked. The background Image is parented to the canvas rather than to this panel, so the panel
 * positions and destroys it itself. Each frame the panel follows the building's screen position
 * and refreshes the health text and its colour. It closes on any click outside it, after 1.5
 * seconds with the mouse away, or when health reaches zero.
 */
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceStationTycoon
{
    class BuildingInfoPanel : RectTransform
    {
        private const float CLOSE_DELAY = 1.5f;
        
        protected readonly Image backgroundImage;
        protected readonly Text nameLabel;
        protected readonly Text healthLabel;
        protected readonly Building building;

        /// <summary>
        /// Counts the seconds the mouse has been outside the panel, in unscaled time, so the game's
        /// time scale does not stretch the delay.
        /// </summary>
        private float closeTime = 0f;

        public BuildingInfoPanel(Building building)
        {
            this.building = building;
            backgroundImage = new Image(Scene.Assets.GetAsset<SlicedTexture>("panelSliced"))
            {
                Parent = Scene.canvas,
                Size = new Microsoft.Xna.Framework.Vector2(150f, 28f),
                Pivot = new Microsoft.Xna.Framework.Vector2(0f, 1f)
            };

            nameLabel = new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro"))
            {
                Parent = backgroundImage, Pivot = Microsoft.Xna.Framework.Vector2.Zero, Alignment = Alignment.TopLeft,
                layout = r => r.LocalPosition = new Microsoft.Xna.Framework.Vector2(4, -r.Parent.Size.Y),
                text = building.Name,
                color = Palette.Creme,
            };

            healthLabel = new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro"))
            {
                Parent = backgroundImage, Pivot = Microsoft.Xna.Framework.Vector2.Zero, Alignment = Alignment.TopLeft,
                layout = r => r.LocalPosition = new Microsoft.Xna.Framework.Vector2(4, -r.Parent.Size.Y + 12),
                text = GetHealthText()
            };
        }

        /// <summary>
        /// Both values are truncated to integers, so 57.8 of 100 shows as "Health: 57 / 100".
        /// </summary>
        private string GetHealthText() => $"Health: {(int)building.Health} / {(int)building.MaxHealth}";

        public override void Awake()
        {
            // Copies the Position that Building assigns right after constructing the panel.
            backgroundImage.Position = Position;
            base.Awake();
        }
        
        public override void Update()
        {
            if (!backgroundImage.GetRectangle().Contains(Input.MousePosition))
            {
                closeTime += Time.UnscaledDeltaTime;
                // A click anywhere outside closes the panel at once, without waiting for the
                // delay. Moving back inside resets the timer.
                if (Input.GetMouseButtonDown(0) || closeTime>= CLOSE_DELAY)
                {
                    Destroy();
                }
            }
            else
            {
                closeTime = 0f;
            }

            backgroundImage.Position = Camera.WorldToViewportPoint(building.Position);

            healthLabel.text = GetHealthText();
            // The health ratio picks the colour: 0.25 is red, 0.5 is yellow, and 0.8 is green.
            if (building.Health / building.MaxHealth <= 0.3f)
            {
                healthLabel.color = Palette.BrightRed;
            }
            else if (building.Health / building.MaxHealth <= 0.7f)
            {
                healthLabel.color = Palette.Yellow;
            }
            else
            {
                healthLabel.color = Palette.LightGreen;
            }
            
            if (building.Health <= 0f)
            {
                Destroy();
            }
            
            base.Update();
        }

        public override void Destroy(float delay = 0)
        {
            // The background is not a child of this panel, so it must be destroyed explicitly
            // here.
            backgroundImage.Destroy(delay);
            base.Destroy(delay);
        }
    }
}
