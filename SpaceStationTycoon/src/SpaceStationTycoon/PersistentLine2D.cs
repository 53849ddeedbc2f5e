/*
 * Line2D whose IsVisible always returns true, whatever the base logic reports.
 */
using GameCore;

namespace SpaceStationTycoon;

internal class PersistentLine2D : Line2D
{
    public override bool IsVisible => true;
}
