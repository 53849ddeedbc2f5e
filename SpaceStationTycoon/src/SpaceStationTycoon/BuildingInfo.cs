/*
 * Plain data for one building type: display name and description, cost, model texture, type, and
 * how many nearest buildings BuildManager considers for connections.
 */
using GameCore;

namespace SpaceStationTycoon
{
    class BuildingInfo
    {
        public string name, description;
        public int cost;
        public TiledTexture modelTexture;
        public BuildingType type;
        public int maxConnections;

        public BuildingInfo(string name, string description, int cost, TiledTexture modelTexture, BuildingType buildingType, int maxConnections)
        {
            this.name = name;
            this.description = description;
            this.cost = cost;
            this.modelTexture = modelTexture;
            type = buildingType;
            this.maxConnections = maxConnections;
        }
    }
}
