/*
 * Two info panels that extend BuildingInfoPanel with an extra block of text at the bottom of its
 * background image, growing that image to fit. Stations show a fixed explanation, and nodes show a
 * live connection count.
 */
using GameCore.UI;
using Microsoft.Xna.Framework;

namespace SpaceStationTycoon
{
    class StationInfoPanel : BuildingInfoPanel
    {
        readonly Text connectionText;
        public StationInfoPanel(Building building) : base(building)
        {
            connectionText = new Text(Scene.Assets.GetAsset<Microsoft.Xna.Framework.Graphics.SpriteFont>("MatchupPro"))
            {
                Parent = backgroundImage,
                Pivot = Vector2.Zero,
                Alignment = Alignment.BottomLeft
            };

            // Placed at minus the parent's height plus 36, taken from the parent's size each time
            // layout runs, so the text follows the background's height.
            connectionText.layout = (r) => r.LocalPosition = new Vector2(4, -r.Parent.Size.Y + 36);
            connectionText.text = "If both stations are\nconnected, resources\nare transferred to the\nsecond station.";

            backgroundImage.Size += new Vector2(0, 68);
        }
    }

    class NodeInfoPanel : BuildingInfoPanel
    {
        readonly Text connectionText;
        public NodeInfoPanel(Building building) : base(building)
        {
            connectionText = new Text(Scene.Assets.GetAsset<Microsoft.Xna.Framework.Graphics.SpriteFont>("MatchupPro"))
            {
                Parent = backgroundImage,
                Pivot = Vector2.Zero,
                Alignment = Alignment.BottomLeft
            };

            connectionText.layout = (r) => r.LocalPosition = new Vector2(4, -r.Parent.Size.Y + 36);
            connectionText.text = ConnectionText;

            backgroundImage.Size += new Vector2(0, 24);
        }

        /// <summary>
        /// For example "Connections: 2 / 4"; rebuilt in Update so it tracks links made or removed
        /// while the panel is open.
        /// </summary>
        string ConnectionText => $"Connections: {building.ConnectedBuildingCount} / {building.MaxConnectionCount}";

        public override void Update()
        {
            connectionText.text = ConnectionText;
            base.Update();
        }
    }
}
