/*
 * A building type that opens a NodeInfoPanel and tints itself by how full its links are.
 */
using Microsoft.Xna.Framework;

namespace SpaceStationTycoon
{
    internal class Node : Building
    {
        public Node(BuildingInfo buildingInfo) : base(buildingInfo) { }

        protected override BuildingInfoPanel CreateInfoPanel()
        {
            return new NodeInfoPanel(this);
        }

        public override void Update()
        {
            // For example, with a maximum of 3 links: 3 gives dark brown, 2 gives light brown, and
            // fewer gives white.
            if (ConnectedBuildingCount >= MaxConnectionCount)
            {
                Color = Palette.DarkBrown;
            }
            else if (ConnectedBuildingCount >= MaxConnectionCount - 1)
            {
                Color = Palette.LightBrown;
            }
            else
            {
                Color = Color.White;
            }

            base.Update();
        }
    }
}
