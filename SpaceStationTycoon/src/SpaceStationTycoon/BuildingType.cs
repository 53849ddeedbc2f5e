/*
 * Enumerates the four building kinds: node, miner, missile launcher, station.
 */
namespace SpaceStationTycoon
{
    public enum BuildingType
    {
        Node,
        Miner,
        MissileLauncher,
        Station
    }
}
