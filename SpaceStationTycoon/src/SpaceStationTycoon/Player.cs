/*
 * Holds the player's resource totals; the latest constructed instance is reachable through static
 * Instance.
 */
using GameCore;

namespace SpaceStationTycoon;

internal class Player : GameObject
{
    public static Player Instance { get; private set; }
    public float Resources { get; set; }
    public float TransferredResources { get; set; }

    public Player()
    {
        Instance = this;
    }
}
