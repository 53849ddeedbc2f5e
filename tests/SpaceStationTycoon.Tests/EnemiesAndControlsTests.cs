using System.Linq;
using System.Reflection;
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SpaceStationTycoon.Tests
{
    [Collection("Game")]
    public class EnemiesAndControlsTests
    {
        readonly GameDriver game;

        public EnemiesAndControlsTests(GameDriver game)
        {
            this.game = game;
        }

        static Station MainStation => GameManager.Instance.stationA;

        Enemy SpawnEnemyAt(Vector2 position)
        {
            GameManager.Instance.SpawnEnemy();
            var enemy = (Enemy)GameManager.Instance.enemies.Last();
            enemy.Position = position;
            return enemy;
        }

        static void AssertNear(Vector2 expected, Vector2 actual)
        {
            Assert.True(Vector2.Distance(expected, actual) < 0.1f, $"expected {expected}, got {actual}");
        }

        [Fact]
        public void TheCameraMovesZoomsAndFocusesTheStations()
        {
            game.StartGame();
            var camera = Camera.main;
            game.MoveMouse(Screen.Center);

            game.Hold(Keys.W);
            game.Run(0.5f);
            game.Release();
            AssertNear(new Vector2(0, -300), camera.Position);

            game.Hold(Keys.D, Keys.LeftShift);
            game.Run(0.5f);
            game.Release();
            AssertNear(new Vector2(1500, -300), camera.Position);

            game.MoveMouse(new Vector2(0, 360));
            game.Run(0.5f);
            game.MoveMouse(Screen.Center);
            AssertNear(new Vector2(1200, -300), camera.Position);

            for (int i = 0; i < 10; i++)
                game.Scroll(120);
            Assert.Equal(1.5f, camera.Zoom);
            for (int i = 0; i < 20; i++)
                game.Scroll(-120);
            Assert.Equal(0.3f, camera.Zoom, 3);

            game.Press(Keys.Tab);
            Assert.Equal(GameManager.Instance.stationB.Position, camera.Position);
            game.Press(Keys.Tab);
            Assert.Equal(MainStation.Position, camera.Position);
            game.Press(Keys.Tab);
            game.Press(Keys.Space);
            Assert.Equal(MainStation.Position, camera.Position);
        }

        [Fact]
        public void DraggingWithTheMiddleButtonMovesTheCamera()
        {
            game.StartGame();
            game.MoveMouse(Screen.Center);
            game.Frame();
            game.MouseDown(2);
            game.Frame();
            game.MoveMouse(Screen.Center + new Vector2(0, 100));
            game.Run(0.5f);
            game.MouseUp(2);
            Assert.Equal(300, Camera.main.Position.Y, 0);
        }

        [Fact]
        public void WavesSpawnAtThePortalsAndGrow()
        {
            game.StartGame();
            var portals = game.All<EnemyPortal>().ToList();

            Assert.True(game.RunUntil(() => GameManager.Instance.enemies.Count > 0, 61, 0.25f));
            Assert.Equal(3, GameManager.Instance.enemies.Count);
            Assert.All(GameManager.Instance.enemies, e => Assert.Contains(portals, p => Vector2.Distance(p.Position, e.Position) <= 101));
            Assert.True(GameManager.Instance.SpawnTime > 5);

            Assert.True(game.RunUntil(() => GameManager.Instance.enemies.Count > 3, 7, 0.25f));
            Assert.Equal(3 + 5, GameManager.Instance.enemies.Count);
        }

        [Fact]
        public void EnemiesShootTheNearestBuildingButNotTheSecondStation()
        {
            game.StartGame();
            var stationB = GameManager.Instance.stationB;
            Camera.main.Position = stationB.Position;
            game.Frame();
            var node = game.Build(Keys.D1, stationB.Position + new Vector2(250, 0));
            Assert.False(node.IsConnectedToBase);
            SpawnEnemyAt(stationB.Position - new Vector2(30, 0));

            Assert.True(game.RunUntil(() => node.Health < 100, 5));
            Assert.Equal(96, node.Health);
            Assert.Equal(1000, stationB.Health);
        }

        [Fact]
        public void AConnectedMissileLauncherKillsAnEnemyInRange()
        {
            game.StartGame();
            var launcher = game.Build(Keys.D3, new Vector2(100, 0));
            Assert.True(launcher.IsConnectedToBase);
            var enemy = SpawnEnemyAt(new Vector2(600, 0));

            Assert.True(game.RunUntil(() => enemy.IsDestroyed, 5));
            Assert.Empty(GameManager.Instance.enemies);
        }

        [Fact]
        public void ConnectedBuildingsHealAndTheMainStationWarnsWhenHit()
        {
            game.StartGame();
            var connected = game.Build(Keys.D1, new Vector2(100, 0));
            var cutOff = game.Build(Keys.D1, new Vector2(400, 0));
            connected.Health = cutOff.Health = 50;
            game.Run(2);
            Assert.Equal(51, connected.Health, 2);
            Assert.Equal(50, cutOff.Health);

            var warning = game.All<Indicator>().Single();
            Assert.False(warning.ActiveInScene);
            MainStation.Health -= 4;
            Assert.True(warning.ActiveInScene);
            game.Run(3.1f);
            Assert.False(warning.ActiveInScene);
        }

        [Fact]
        public void LosingTheMainStationEndsTheGameAndRetryStartsANewOne()
        {
            game.StartGame();
            var node = game.Build(Keys.D1, new Vector2(100, 0));
            MainStation.Health -= MainStation.Health;
            game.Frame();
            game.Frame();

            Assert.Equal(GameManager.GameState.GameOver, GameManager.Instance.state);
            Assert.NotNull(game.Label("GAME OVER"));
            game.Run(4, 0.1f);
            Assert.True(node.IsDestroyed);
            Assert.Empty(GameManager.Instance.buildings);

            game.ClickButton("Retry");
            Assert.True(game.RunUntil(() => SceneManager.ActiveScene is LoadingScreen, 1));
            game.FinishLoading((LoadingScreen)SceneManager.ActiveScene);
            Assert.Equal(GameManager.GameState.Play, GameManager.Instance.state);
        }

        [Fact]
        public void EscapePausesAndThePauseMenuResumesOrQuits()
        {
            game.StartGame();
            game.ClickButton("Speed: x1");
            var before = Time.TotalTime;
            game.Press(Keys.Escape);
            Assert.True(GameManager.Instance.paused);
            Assert.Equal(0, Time.TimeScale);
            game.Run(0.5f);
            Assert.InRange(Time.TotalTime, before, before + 0.1f);
            Assert.True(PauseMenu.Instance.ActiveInScene);

            game.ClickButton("Resume");
            Assert.Equal(2, Time.TimeScale);
            Assert.False(PauseMenu.Instance.ActiveInScene);

            game.Press(Keys.Escape);
            game.Press(Keys.Escape);
            Assert.Equal(2, Time.TimeScale);
            Assert.False(GameManager.Instance.paused);

            game.Press(Keys.Escape);
            game.ClickButton("Quit");
            game.Frame();
            Assert.False(PauseMenu.Instance.ActiveInScene);
            game.ClickButton("No");
            Assert.True(PauseMenu.Instance.ActiveInScene);
            Assert.Null(game.Label("Are you sure you want to quit to the main menu?"));

            game.ClickButton("Quit");
            game.Frame();
            game.ClickButton("Yes");
            Assert.True(game.RunUntil(() => SceneManager.ActiveScene is MainMenuScene, 1));
        }

        [Fact]
        public void TheSpeedButtonCyclesTheGameSpeed()
        {
            game.StartGame();
            foreach (var (speed, label) in new[] { (2, "Speed: x2"), (4, "Speed: x4"), (1, "Speed: x1") })
            {
                game.Click(game.All<SpeedUpButton>().Single().GetRectangle().Center.ToVector2());
                Assert.Equal(speed, Time.TimeScale);
                game.Frame();
                Assert.NotNull(game.Label(label));
            }
        }

#if DEBUG
        Color ResourcePanelPixel()
        {
            var pixel = new Color[1];
            game.Game.GraphicsDevice.GetBackBufferData(new Rectangle(190, 15, 1, 1), pixel, 0, 1);
            return pixel[0];
        }

        [Fact]
        public void DebugKeysDrawGizmosAndHideTheUI()
        {
            var drawUI = typeof(SceneManager).GetField("drawUI", BindingFlags.NonPublic | BindingFlags.Static);
            game.StartGame();
            game.Build(Keys.D1, new Vector2(100, 0));
            try
            {
                game.Press(Keys.F3);
                Assert.True(Gizmos.enabled);
                game.Draw();

                Assert.Equal(new Color(28, 52, 92), ResourcePanelPixel());
                game.Press(Keys.F1);
                game.Draw();
                Assert.NotEqual(new Color(28, 52, 92), ResourcePanelPixel());

                game.Hold(Keys.Enter);
                game.Frame();
                Assert.Equal(10, Time.TimeScale);
                game.Release();
                game.Frame();
                Assert.Equal(1, Time.TimeScale);

                game.Press(Keys.R);
                Assert.True(game.RunUntil(() => SceneManager.ActiveScene is LoadingScreen, 1));
            }
            finally
            {
                Gizmos.enabled = false;
                drawUI.SetValue(null, true);
            }
        }
#endif
    }
}
