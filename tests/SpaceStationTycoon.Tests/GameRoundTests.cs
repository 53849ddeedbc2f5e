/*
 * Plays whole rounds through the shared GameDriver, mostly by simulated keys, clicks and frames.
 * Each test first opens a fresh menu or a fresh game through the loading screen, because
 * GameManager and Player state carries over between tests. The tests cover loading, placing and
 * refusing buildings, connection limits, destroying with refunds, info panels, mining, linking the
 * stations to transfer resources, and the win dialog.
 */
using System.Collections.Generic;
using System.Linq;
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SpaceStationTycoon.Tests
{
    [Collection("Game")]
    public class GameRoundTests
    {
        readonly GameDriver game;

        public GameRoundTests(GameDriver game)
        {
            this.game = game;
        }

        /// <summary>
        /// stationA, the station that counts as the base for IsConnectedToBase.
        /// </summary>
        static Station MainStation => GameManager.Instance.stationA;

        [Fact]
        public void StartLoadsTheGameThroughTheLoadingScreen()
        {
            game.Open(new MainMenuScene());
            game.ClickButton("START");
            // The scene switch can lag the click by a few frames, so this polls for up to one
            // second, 60 frames.
            Assert.True(game.RunUntil(() => SceneManager.ActiveScene is LoadingScreen, 1));
            var loadingScreen = (LoadingScreen)SceneManager.ActiveScene;
            // One more frame so the loading screen has updated before its labels are looked up.
            game.Frame();
            Assert.NotNull(game.Label("Loading ..."));
            Assert.Single(game.All<Text>(), t => t.text.StartsWith("Tip: "));

            // 2 seconds at 0.1 s steps allows up to 20 frames. By then the active scene is already
            // the new MainScene while the loading screen is still loaded.
            Assert.True(game.RunUntil(() => game.Label("Press any key to continue", loadingScreen) != null, 2, 0.1f));
            var mainScene = Assert.IsType<MainScene>(SceneManager.ActiveScene);
            // Up to 70 frames for the loading screen to unload after the prompt appears.
            Assert.True(game.RunUntil(() => !GameDriver.IsLoaded(loadingScreen), 7, 0.1f));
            game.Frame();

            Assert.Same(game.All<Camera>(mainScene).Single(), Camera.main);
            Assert.Equal(500, GameManager.Instance.asteroids.Count);
            Assert.Equal(2, GameManager.Instance.buildings.OfType<Station>().Count());
            Assert.Equal(7, game.All<EnemyPortal>().Count());
            // The hint lines form a chain. The first starts at the main station, each starts where
            // the previous one ends, and the last ends at station B.
            var hints = game.All<PersistentLine2D>().ToList();
            Assert.Equal(MainStation.Position, hints.First().start);
            Assert.Equal(GameManager.Instance.stationB.Position, hints.Last().end);
            for (int i = 1; i < hints.Count; i++)
                Assert.Equal(hints[i - 1].end, hints[i].start);
        }

        [Fact]
        public void ANodeNextToTheMainStationCostsAndConnectsBothWays()
        {
            game.StartGame();
            game.ClickButton("Build");
            var buyButtons = game.All<BuyButton>().Where(b => b.ActiveInScene).ToList();
            // The buy buttons' grandparent is the build panel, and every button must lie inside
            // its rectangle.
            var panel = buyButtons[0].Parent.Parent.GetRectangle();
            Assert.Equal(3, buyButtons.Count);
            Assert.All(buyButtons, b => Assert.True(panel.Contains(b.GetRectangle()), $"{b.GetRectangle()} outside {panel}"));

            game.Click(buyButtons[0].GetRectangle().Center.ToVector2());
            // Left click places the node, and the right click at the same spot leaves build mode,
            // as GameDriver.Build does.
            game.ClickWorld(new Vector2(100, 0));
            game.ClickWorld(new Vector2(100, 0), 1);
            var node = GameManager.Instance.buildings.Last();

            Assert.IsType<Node>(node);
            // A node costs 150.
            Assert.Equal(GameSettings.START_RESOURCES - 150, Player.Instance.Resources);
            // The connection is stored on both sides.
            Assert.True(node.connectedBuildings.ContainsKey(MainStation));
            Assert.True(MainStation.connectedBuildings.ContainsKey(node));
            Assert.True(node.IsConnectedToBase);
        }

        [Fact]
        public void PlacementIsRefusedTooCloseToABuildingOrWithoutResources()
        {
            game.StartGame();
            // Clear asteroids within 250 of (300, 0), so a miner placed there has none nearby and
            // must be refused.
            game.MoveAsteroidsAway(new Vector2(300, 0), 250);

            Assert.Null(game.Build(Keys.D1, new Vector2(30, 0)));
            Assert.Null(game.Build(Keys.D2, new Vector2(300, 0)));
            // Refused placements spend nothing.
            Assert.Equal(GameSettings.START_RESOURCES, Player.Instance.Resources);

            // 100 is below the node cost of 150, so placement fails and shows the warning label.
            Player.Instance.Resources = 100;
            Assert.Null(game.Build(Keys.D1, new Vector2(100, 0)));
            Assert.Equal(100, Player.Instance.Resources);
            Assert.NotNull(game.Label("Not enough resources!"));
        }

        [Fact]
        public void MinersAndLaunchersConnectOnlyToNodesAndStationsAndCompleteTheirQuests()
        {
            game.StartGame();
            // The asteroid sits 60 below the miner's spot, (400, 40).
            GameManager.Instance.asteroids[0].Position = new Vector2(400, 100);

            var miner = game.Build(Keys.D2, new Vector2(400, 40));
            var launcher = game.Build(Keys.D3, new Vector2(460, 40));
            Assert.IsType<Miner>(miner);
            Assert.IsType<MissileLauncher>(launcher);
            // A launcher beside a miner stays unlinked because neither is a node or station.
            Assert.Empty(launcher.connectedBuildings);
            Assert.NotNull(game.Label("(DONE) Build a MINER near an asteroid"));
            Assert.NotNull(game.Label("(DONE) Build a MISSILE LAUNCHER"));

            var node = game.Build(Keys.D1, new Vector2(430, -20));
            Assert.True(node.connectedBuildings.ContainsKey(miner));
            Assert.True(node.connectedBuildings.ContainsKey(launcher));
        }

        [Fact]
        public void ANodeTakesAtMostFourConnections()
        {
            game.StartGame();
            // The node's slots fill up with the station and three neighbours 60 units east, north
            // and south. The fifth node, about 85 away at (180, 60), finds it full and links to
            // the east node instead.
            var node = game.Build(Keys.D1, new Vector2(120, 0));
            var east = game.Build(Keys.D1, new Vector2(180, 0));
            game.Build(Keys.D1, new Vector2(120, 60));
            game.Build(Keys.D1, new Vector2(120, -60));
            var last = game.Build(Keys.D1, new Vector2(180, 60));

            Assert.Equal(4, node.ConnectedBuildingCount);
            Assert.False(node.connectedBuildings.ContainsKey(last));
            Assert.True(last.connectedBuildings.ContainsKey(east));

            // An explicit Connect to a full node returns false and leaves no one-sided entry.
            Assert.False(last.Connect(node));
            Assert.False(last.connectedBuildings.ContainsKey(node));
        }

        [Fact]
        public void DestroyingANodeRefundsHalfAndCutsOffTheBuildingsBehindIt()
        {
            game.StartGame();
            // Two nodes cost 2 * 150 = 300. Destroying one refunds half its cost, 75, giving
            // START_RESOURCES - 300 + 75.
            var first = game.Build(Keys.D1, new Vector2(100, 0));
            var second = game.Build(Keys.D1, new Vector2(220, 0));
            var line = first.connectedBuildings[MainStation];
            Assert.True(second.IsConnectedToBase);

            // Q enters destroy mode, so the next world click destroys the building under it.
            game.Press(Keys.Q);
            game.ClickWorld(first.Position);
            // One frame more so the destruction and the disconnection have taken effect.
            game.Frame();
            Assert.True(first.IsDestroyed);
            Assert.True(line.IsDestroyed);
            // Compare by reference so an Equals override cannot hide a leftover entry.
            Assert.DoesNotContain(first, GameManager.Instance.buildings, ReferenceEqualityComparer.Instance);
            Assert.False(MainStation.connectedBuildings.ContainsKey(first));
            // With the first node gone, the second has no path back to the station.
            Assert.False(second.IsConnectedToBase);
            Assert.Equal(GameSettings.START_RESOURCES - 300 + 75, Player.Instance.Resources);
            Assert.NotNull(game.Label("+75"));

            // The main station survives a destroy-mode click.
            game.ClickWorld(MainStation.Position);
            Assert.False(MainStation.IsDestroyed);

            // Right click leaves destroy mode.
            game.ClickWorld(Vector2.Zero, 1);
            Assert.False(BuildManager.Instance.IsDestroyModeActive);
        }

        [Fact]
        public void ClickingABuildingShowsItsInfoPanel()
        {
            game.StartGame();
            var node = game.Build(Keys.D1, new Vector2(100, 0));

            game.ClickWorld(node.Position);
            // The panel appears only after the next frame.
            game.Frame();
            var panel = Assert.IsType<NodeInfoPanel>(game.All<BuildingInfoPanel>().Single());
            Assert.NotNull(game.Label("Node"));
            Assert.NotNull(game.Label("Health: 100 / 100"));
            Assert.NotNull(game.Label("Connections: 1 / 4"));

            // A click on screen away from the panel closes it.
            game.Click(new Vector2(640, 600));
            Assert.True(panel.IsDestroyed);

            game.ClickWorld(MainStation.Position);
            game.Frame();
            Assert.IsType<StationInfoPanel>(game.All<BuildingInfoPanel>().Single());
            // The station's panel closes by itself within 1.6 seconds, with no click.
            game.Run(1.6f);
            Assert.Empty(game.All<BuildingInfoPanel>());
        }

        [Fact]
        public void AConnectedMinerMinesItsAsteroidUntilItIsEmpty()
        {
            game.StartGame();
            // Only this asteroid is left near the miner, 60 units from it, so the amounts below
            // belong to it alone.
            game.MoveAsteroidsAway(new Vector2(0, 150), 250);
            var asteroid = GameManager.Instance.asteroids[0];
            asteroid.Position = new Vector2(0, 150);
            var miner = game.Build(Keys.D2, new Vector2(0, 90));
            var resources = Player.Instance.Resources;
            var stock = asteroid.Resources;

            // 1.05 s is 63 frames at 1/60 s, just past one second, and yields exactly one mining
            // step of 100.
            game.Run(1.05f);
            Assert.Equal(resources + 100, Player.Instance.Resources);
            Assert.Equal(stock - 100, asteroid.Resources);
            game.Frame();
            Assert.NotNull(game.Label("+100"));

            // Emptying the asteroid makes the next second add nothing, grey it out and show the
            // depletion label.
            asteroid.RemoveResources(asteroid.Resources);
            game.Run(1.05f);
            Assert.Equal(resources + 100, Player.Instance.Resources);
            Assert.Equal(Palette.GrayedOut, asteroid.Color);
            game.Frame();
            Assert.NotNull(game.Label("Asteroid depleted!"));
        }

        [Fact]
        public void ADisconnectedMinerMinesNothingAndShowsItIsCutOff()
        {
            game.StartGame();
            game.MoveAsteroidsAway(new Vector2(400, 0), 250);
            var asteroid = GameManager.Instance.asteroids[0];
            asteroid.Position = new Vector2(400, 60);
            // At (400, 0) the miner is out of reach of the station, so it stays cut off and mines
            // nothing.
            var miner = game.Build(Keys.D2, new Vector2(400, 0));
            var resources = Player.Instance.Resources;

            game.Run(2);
            Assert.Equal(resources, Player.Instance.Resources);
            Assert.False(miner.IsConnectedToBase);
            Assert.Single(game.All<Indicator>(), i => i.ActiveInScene);
            // The miner's line to its asteroid is drawn dashed with dash size 5 and in dark red
            // when cut off.
            var line = game.All<Line2D>().Single(l => l.end == asteroid.Position && l.ActiveInScene);
            Assert.Equal(5, line.dashSize);
            Assert.Equal(Palette.DarkRed, line.color);
        }

        /// <summary>
        /// Places nodes every 140 units along the line from the world origin toward station B, with
        /// the last one 100 short of it. For a length of 1000 the nodes go at 140 … 840, then 980
        /// is capped to 900 and the loop ends. The camera is moved to each spot first so that
        /// ClickWorld lands on screen.
        /// </summary>
        Building[] LinkTheStations()
        {
            var stationB = GameManager.Instance.stationB.Position;
            var direction = Vector2.Normalize(stationB);
            var nodes = new List<Building>();
            for (float distance = 140; ; distance += 140)
            {
                var position = direction * Mathf.Min(distance, stationB.Length() - 100);
                Camera.main.Position = position;
                game.Frame();
                nodes.Add(game.Build(Keys.D1, position));
                if (distance >= stationB.Length() - 100)
                    return nodes.ToArray();
            }
        }

        [Fact]
        public void LinkingTheStationsTransfersResourcesWhileThereAreEnough()
        {
            game.StartGame();
            LinkTheStations();
            game.Frame();

            Assert.True(GameManager.Instance.stationB.IsConnectedToBase);
            Assert.NotNull(game.Label("(DONE) Connect both STATIONS with nodes"));

            // With plenty of resources, one second moves 175 from Resources into
            // TransferredResources.
            Player.Instance.Resources = 10000;
            Player.Instance.TransferredResources = 0;
            game.Run(1);
            Assert.Equal(175, Player.Instance.TransferredResources, 0);
            Assert.Equal(10000 - 175, Player.Instance.Resources, 0);

            // At 4999 the transfer stops and Resources stays unchanged. The labels show the
            // percentage and the count out of 150000.
            Player.Instance.Resources = 4999;
            game.Frame();
            Assert.NotNull(game.Label("0% transferred"));
            Assert.NotNull(game.Label($"{(int)Player.Instance.TransferredResources} / 150000"));
            game.Run(1);
            Assert.Equal(4999, Player.Instance.Resources);
        }

        [Fact]
        public void TransferringEverythingWinsAndTheDialogLeadsToTheMenuOrANewGame()
        {
            game.StartGame();
            // Reaching the 150000 goal switches the state to Win within two frames.
            Player.Instance.TransferredResources = 150000;
            game.Frame();
            game.Frame();

            Assert.Equal(GameManager.GameState.Win, GameManager.Instance.state);
            Assert.NotNull(game.Label("(DONE) Transfer all required RESOURCES"));
            Assert.NotNull(game.Label("You successfully transferred all resources."));
            var won = SceneManager.ActiveScene;
            game.ClickButton("Replay");
            Assert.True(game.RunUntil(() => SceneManager.ActiveScene is LoadingScreen, 1));
            // Replay builds a new MainScene instead of reusing the won one.
            Assert.NotSame(won, game.FinishLoading((LoadingScreen)SceneManager.ActiveScene));

            // Win the new game too, then leave through Main Menu.
            Player.Instance.TransferredResources = 150000;
            game.Frame();
            game.Frame();
            game.ClickButton("Main Menu");
            Assert.True(game.RunUntil(() => SceneManager.ActiveScene is MainMenuScene, 1));
        }
    }
}
