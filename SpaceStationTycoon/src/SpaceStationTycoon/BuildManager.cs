/*
 * Drives placing buildings and switching destroy mode on and off from keyboard and mouse input.
 * Build mode and destroy mode are turned on through the Enable methods, each of which turns the
 * other mode off; the number keys, Q, the build menu and right-click toggle them. While build mode
 * is on, Update moves a preview sprite and five preview lines with the cursor each frame. It also
 * queries the nearest buildings (and, for miners, the nearest asteroid) from GameManager, judges
 * whether the spot is valid and tints the preview. On mouse release it calls Build, which spends
 * the cost, creates and links the building and recomputes station connections.
 */
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using UI = GameCore.UI;

namespace SpaceStationTycoon
{
    class BuildManager : GameObject
    {
        public bool IsBuildModeActive { get; private set; }
        public bool IsDestroyModeActive { get; private set; }

        StackedSprite previewModel;
        /// <summary>
        /// Five reusable lines showing which buildings or asteroid the new building would connect
        /// to; a line with nothing in range collapses onto the cursor.
        /// </summary>
        readonly Line2D[] previewLine = new Line2D[5];

        /// <summary>
        /// The building type currently being placed; set by EnableBuildMode and read by Update,
        /// Build and SetPreviewLinePositions.
        /// </summary>
        BuildingInfo buildingInfo;

        /// <summary>
        /// Static access for BuildMenu and other callers; holds whichever BuildManager was
        /// constructed last.
        /// </summary>
        public static BuildManager Instance { get; private set; }
        readonly SoundEffect placeSound, invalidSound;

        /// <summary>
        /// Pairs of a building and its squared distance to the cursor, as the comparisons against
        /// squared settings below show; refreshed every build-mode frame and read again by Build
        /// and OnDrawGizmos.
        /// </summary>
        List<Tuple<Building, float>> closestBuildings;
        List<Tuple<ITransform, float>> closestAsteroids;

        public BuildManager()
        {
            Instance = this;
            placeSound = Scene.Assets.GetAsset<SoundEffect>("place_01");
            invalidSound = Scene.Assets.GetAsset<SoundEffect>("invalid_01");
            closestBuildings = new List<Tuple<Building, float>>();
            closestAsteroids = new List<Tuple<ITransform, float>>();
        }

        public void EnableDestroyMode()
        {
            // Turning destroy mode on hides the build preview, so these methods never leave both
            // modes active.
            DisableBuildMode();
            IsDestroyModeActive = true;
            UI.Cursor.SetCursor("destroy");
        }

        public void DisableDestroyMode()
        {
            IsDestroyModeActive = false;
            UI.Cursor.SetCursor("default");
        }

        /// <summary>
        /// Can be called while already in build mode to switch types: the preview objects are made
        /// on the first call and later reused with the new texture.
        /// </summary>
        public void EnableBuildMode(BuildingInfo buildingInfo)
        {
            DisableDestroyMode();

            var mousePosition = Camera.ViewportToWorldPoint(Input.MousePosition);

            // The preview sprite and lines are created only once and afterwards just reactivated.
            // Until the first call the previewLine entries stay null, which is why
            // DisableBuildMode checks them for null.
            if (previewModel == null)
            {
                previewModel = new StackedSprite(buildingInfo.modelTexture);

                for (int i = 0; i < previewLine.Length; i++)
                {
                    previewLine[i] = new Line2D
                    {
                        start = mousePosition,
                        end = mousePosition,
                        color = Palette.Gray
                    };
                }
            }

            previewModel.Position = Camera.ViewportToWorldPoint(Input.MousePosition);
            previewModel.TiledTexture = buildingInfo.modelTexture;
            previewModel.SetActive(true);

            for (int i = 0; i < previewLine.Length; i++)
            {
                previewLine[i].SetActive(true);
                previewLine[i].start = mousePosition;
                previewLine[i].end = mousePosition;
            }

            this.buildingInfo = buildingInfo;
            IsBuildModeActive = true;
        }

        public void DisableBuildMode()
        {
            previewModel?.SetActive(false);
            for (int i = 0; i < previewLine.Length; i++)
            {
                previewLine[i]?.SetActive(false);
            }
            IsBuildModeActive = false;
        }

        public override void Update()
        {
            // Each number key selects its building type, or leaves build mode if that same type is
            // already being placed.
            if (Input.GetKeyDown(Keys.D1))
            {
                if (!IsBuildModeActive || buildingInfo.type != BuildingType.Node)
                {
                    EnableBuildMode(GameManager.Instance.buildingInfo[BuildingType.Node]);
                }
                else
                {
                    DisableBuildMode();
                }
            }

            if (Input.GetKeyDown(Keys.D2))
            {
                if (!IsBuildModeActive || buildingInfo.type != BuildingType.Miner)
                {
                    EnableBuildMode(GameManager.Instance.buildingInfo[BuildingType.Miner]);
                }
                else
                {
                    DisableBuildMode();
                }
            }

            if (Input.GetKeyDown(Keys.D3))
            {
                if (!IsBuildModeActive || buildingInfo.type != BuildingType.MissileLauncher)
                {
                    EnableBuildMode(GameManager.Instance.buildingInfo[BuildingType.MissileLauncher]);
                }
                else
                {
                    DisableBuildMode();
                }
            }

            if (Input.GetKeyDown(Keys.Q))
            {
                if (!IsDestroyModeActive)
                {
                    EnableDestroyMode();
                }
                else
                {
                    DisableDestroyMode();
                }
            }

            var worldPosition = Camera.ViewportToWorldPoint(Input.MousePosition);
            if (IsBuildModeActive)
            {
                previewModel.Position = worldPosition;
                for (int i = 0; i < previewLine.Length; i++)
                {
                    previewLine[i].start = worldPosition;
                }

                // Asks for as many nearest buildings as the new type may connect to, so
                // maxConnections 3 gives at most three candidates; entry 0 is used as the closest
                // one.
                closestBuildings = GameManager.Instance.GetClosestBuildings(worldPosition, buildingInfo.maxConnections, false);
                closestAsteroids = new List<Tuple<ITransform, float>>();

                var valid = true;
                if (closestBuildings.Count > 0)
                {
                    // Placement is invalid when the nearest building lies within MIN_SPACING.
                    // Distances are squared, so a spacing of 40 would compare against 1600. A null
                    // first entry, or no buildings at all, counts as valid.
                    valid = closestBuildings[0] == null || closestBuildings[0].Item2 > Mathf.Pow(GameSettings.MIN_SPACING, 2);
                }

                var enoughResources = Player.Instance.Resources >= buildingInfo.cost;

                if (buildingInfo.type == BuildingType.Miner)
                {

                    // A miner must sit within MAX_ASTEROID_DISTANCE of the single nearest
                    // asteroid, and its preview turns to face it; entry 0 is indexed here, so at
                    // least one asteroid must exist.
                    closestAsteroids = GameManager.Instance.GetClosestTransforms<ITransform>(GameManager.Instance.asteroids, worldPosition, 1);

                    valid = valid && closestAsteroids[0].Item2 <= Mathf.Pow(GameSettings.MAX_ASTEROID_DISTANCE, 2);
                    previewModel.Rotation = (closestAsteroids[0].Item1.Position - worldPosition).GetAngle();


                    SetPreviewLinePositions(closestAsteroids, worldPosition);
                }
                else if (buildingInfo.type == BuildingType.MissileLauncher)
                {
                    // remove missile launchers and miners from closest buildings,
                    // since they may not be connected
                    closestBuildings.RemoveAll((b) => b.Item1.GetType() == typeof(MissileLauncher) || b.Item1 is Miner);
                    SetPreviewLinePositions(closestBuildings, worldPosition);
                }
                else
                {
                    SetPreviewLinePositions(closestBuildings, worldPosition);
                }


                // Placement happens on button release, and only when the spot is valid, the cursor
                // is not over the UI and the game is not paused; without enough resources the
                // player gets feedback instead of a building.
                if (Input.GetMouseButtonUp(0) && valid && !Scene.canvas.IsMouseOverUI() && !GameManager.Instance.paused)
                {
                    if (enoughResources)
                    {
                        switch (buildingInfo.type)
                        {
                            case BuildingType.Node:
                                {
                                    Build<Node>(worldPosition);
                                    break;
                                }

                            case BuildingType.Miner:
                                {
                                    Build<Miner>(worldPosition);
                                    // Placing a miner or a missile launcher marks the matching
                                    // quest done; these keys must match the ones QuestPanel
                                    // registers.
                                    QuestPanel.Instance.CompleteQuest("miner");
                                    break;
                                }

                            case BuildingType.MissileLauncher:
                                {
                                    Build<MissileLauncher>(worldPosition);
                                    QuestPanel.Instance.CompleteQuest("missile launcher");
                                    break;
                                }

                            default:
                                {
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // A floating red warning at the cursor, plus the invalid sound at 80% of
                        // effect volume.
                        var particleText = new ParticleText(Scene.Assets.GetAsset<SpriteFont>("Efforts"), 2f, Palette.BrightRed, worldPosition);
                        particleText.text = "Not enough resources!";

                        invalidSound.Play(0.8f * AudioManager.EffectVolume, 0f, 0f);
                    }
                }

                // Green only when the building is both affordable and validly placed, otherwise
                // red; the same tint goes to the model and all five lines.
                var color = enoughResources && valid ?
                    Palette.LightGreen :
                    Palette.DarkRed;

                previewModel.Color = color;
                for (int i = 0; i < previewLine.Length; i++)
                {
                    previewLine[i].color = color;
                }

                // Right-click cancels build mode; destroy mode is cancelled the same way below.
                if (Input.GetMouseButtonDown(1))
                {
                    DisableBuildMode();
                }
            }

            if (IsDestroyModeActive && Input.GetMouseButtonDown(1)){
                DisableDestroyMode();
            }

            base.Update();
        }

        /// <summary>
        /// Spends the cost and creates the building chosen by buildingInfo.type, not by T. The
        /// result is cast with as, so a T that does not match that type gives null. Relies on
        /// closestBuildings and, for miners, closestAsteroids as left by this frame's Update.
        /// </summary>
        T Build<T>(Vector2 position) where T : Building
        {
            placeSound.Play(AudioManager.EffectVolume, 0f, 0f);
            ParticleSystemPresets.CreateSpawnRing(position);

            Player.Instance.Resources -= buildingInfo.cost;

            T building;
            switch (buildingInfo.type)
            {
                case BuildingType.Miner:
                    var miner = new Miner(buildingInfo) { Position = position };
                    // The miner is linked to the asteroid only when it is in range, which Update's
                    // validity check already required.
                    if (closestAsteroids[0].Item2 <= Mathf.Pow(GameSettings.MAX_ASTEROID_DISTANCE, 2))
                    {
                        miner.ConnectToAsteroid((Asteroid)closestAsteroids[0].Item1);
                    }
                    GameManager.Instance.buildings.Add(miner);

                    // Miners and missile launchers link only to buildings that are neither miners
                    // nor launchers, and only within MAX_BUILDING_DISTANCE, compared squared.
                    for (int i = 0; i < closestBuildings.Count; i++)
                    {
                        if (closestBuildings[i]?.Item1 is Miner) continue;
                        if (closestBuildings[i]?.Item1 is MissileLauncher) continue;

                        if (closestBuildings[i].Item2 <= Mathf.Pow(GameSettings.MAX_BUILDING_DISTANCE, 2))
                        {
                            miner.Connect(closestBuildings[i].Item1);
                        }
                    }
                    building = miner as T;
                    break;
                case BuildingType.MissileLauncher:
                    var missileLauncher = new MissileLauncher(buildingInfo) { Position = position };
                    GameManager.Instance.buildings.Add(missileLauncher);

                    for (int i = 0; i < closestBuildings.Count; i++)
                    {
                        if (closestBuildings[i]?.Item1 is Miner) continue;
                        if (closestBuildings[i]?.Item1 is MissileLauncher) continue;

                        if (closestBuildings[i].Item2 <= Mathf.Pow(GameSettings.MAX_BUILDING_DISTANCE, 2))
                        {
                            missileLauncher.Connect(closestBuildings[i].Item1);
                        }
                    }
                    building = missileLauncher as T;
                    break;
                default:
                    var node = new Node(buildingInfo) { Position = position };
                    GameManager.Instance.buildings.Add(node);

                    // Nodes link to every candidate in range, miners and launchers included.
                    for (int i = 0; i < closestBuildings.Count; i++)
                    {
                        if (closestBuildings[i].Item2 <= Mathf.Pow(GameSettings.MAX_BUILDING_DISTANCE, 2))
                        {
                            node.Connect(closestBuildings[i].Item1);
                        }
                    }
                    building = node as T;
                    break;
            }

            // Runs stationA's connection computation after every placement, once the new building
            // has been added to the list and linked.
            GameManager.Instance.stationA.ComputeBuildingConnections(null, true);

            return building;
        }

        /// <summary>
        /// Renders lines to preview the potential connections
        /// </summary>
        /// <param name="collection">a collection of buildings or asteroids</param>
        /// <param name="position">source position of the preview lines</param>
        private void SetPreviewLinePositions<T>(List<Tuple<T, float>> collection, Vector2 position) where T : ITransform
        {
            // if there are any buildings in range display a line to them
            var range = buildingInfo.type == BuildingType.Miner ? GameSettings.MAX_ASTEROID_DISTANCE : GameSettings.MAX_BUILDING_DISTANCE;

            // remove buildings that are already fully connected
            closestBuildings.RemoveAll(b => b.Item1.ConnectedBuildingCount >= b.Item1.MaxConnectionCount);
            for (int i = 0; i < previewLine.Length; i++)
            {
                if (i < collection.Count &&
                    collection[i].Item2 <= Mathf.Pow(range, 2))
                {
                    previewLine[i].end = collection[i].Item1.Position;
                }
                else
                {
                    previewLine[i].end = position;
                }
            }
        }

        /// <summary>
        /// Debug gizmo: a red cross on the closest building found in the last build-mode frame.
        /// </summary>
        public override void OnDrawGizmos()
        {
            if (closestBuildings?.Count > 0)
            {
                Gizmos.DrawCross(closestBuildings[0].Item1.Position, 25, Color.Red, 1, 0);
            }

            base.OnDrawGizmos();
        }
    }
}
