/*
 * Holds the game's fixed tuning numbers as constants, grouped into regions for asteroid spawning,
 * enemies, health, the station, the node, miner and missile launcher structures, spawn distances
 * and screen transitions. Code elsewhere reads them directly by name. MainScene uses the starting
 * resources, asteroid count and transfer limit when it sets up the scene and builds its resource
 * readouts.
 */
namespace SpaceStationTycoon
{
    /// <summary>
    /// Every value is a const, so it is fixed at compile time and cannot be changed by loaded
    /// settings while the game runs.
    /// </summary>
    static class GameSettings
    {
        #region Asteroid Spawning

        /// <summary>
        /// MainScene.Initialize passes this count to GameManager.GenerateAsteroids when the scene
        /// starts.
        /// </summary>
        public const int ASTEROID_COUNT = 500;
        public const float ASTEROID_SPAWN_RADIUS = 8000;
        public const int MIN_ASTEROID_RESOURCES = 15_000;
        public const int MAX_ASTEROID_RESOURCES = 25_000;
        /// <summary>
        /// MainScene.Initialize assigns this to Player.Instance.Resources before the resource text
        /// is created, so the counter first shows 7500.
        /// </summary>
        public const int START_RESOURCES = 7500;
        public const int TRANSFER_AMOUNT = 175;
        /// <summary>
        /// MainScene uses this as the transfer goal: its counter clamps transferred resources to
        /// the range 0 to 150000, so 160000 shows as "150000 / 150000", and its percentage readout
        /// divides by it.
        /// </summary>
        public const int TRANSFER_LIMIT = 150_000;
        public const int TRANSFER_MINIMUM = 5_000;
        public const float MIN_SPACING = 40;
        public const float MAX_ASTEROID_DISTANCE = 100;
        public const float MAX_BUILDING_DISTANCE = 150;

        #endregion Asteroid Spawning

        #region Enemies

        public const float INITIAL_SPAWN_DELAY = 60;
        public const float ENEMY_SPAWN_DELAY_INCREMENT = 1;
        public const float ENEMY_SPAWN_COUNT_INCREMENT = 2;
        public const float STOP_DISTANCE_MIN = 180;
        public const float STOP_DISTANCE_MAX = 220;
        public const float THROTTLE_RANGE = 400;
        public const float FIRE_RATE = 1.5f;        // delay between firing in seconds
        public const float PAUSE_DURATION = 3f;     // time between bullet shells
        public const int ENEMY_DAMAGE = 4;

        #endregion Enemies

        #region Health

        public const float ENTITY_MAX_HEALTH = 100;
        public const float BUILDING_HEAL_AMOUNT = .5f;

        #endregion

        #region Station

        public const int STATION_COST = 9_999_999;
        public const float STATION_MAX_HEALTH = 1_000;
        public const float STATION_SPAWN_DISTANCE = 2_000;

        #endregion Station

        #region Structures

        #region Node

        public const int NODE_COST = 150;

        #endregion Node

        #region Miner

        public const int MINER_COST = 1_000;
        public const float MINER_MAX_HEALTH = 250;
        public const float MINE_DELAY = 1;
        public const float MINE_AMOUNT = 100;

        #endregion Miner

        #region Missile Launcher

        public const int MISSILE_LAUNCHER_COST = 2_000;
        public const float MISSILE_LAUNCHER_MAX_HEALTH = 250;
        public const float MISSILE_LAUNCHER_FIRE_DELAY = 2.25f;     // delay between firing in seconds
        public const float MISSILE_LAUNCHER_FIRE_RANGE = 650;
        public const int MISSILE_LAUNCHER_DAMAGE = 100;

        #endregion Missile Launcher

        #endregion Structures

        #region Entity Spawn Settings

        public const float PORTAL_SPAWN_DISTANCE = 5000f;
        public const float PROJECTILE_MIN_LIFE = 2;
        public const float PROJECTILE_MAX_LIFE = 5;

        #endregion Entity Spawn Settings

        #region Transitions

        public const float SCREEN_FADE_DURATION = .35f;

        #endregion Transitions
    }
}
