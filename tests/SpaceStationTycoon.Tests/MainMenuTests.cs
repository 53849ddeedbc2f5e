/*
 * Drives the main menu through the shared game driver: each test opens a fresh MainMenuScene,
 * clicks buttons by their label and checks the UI or game state that results. Tests in the "Game"
 * collection share one GameDriver instance and run one after another, so state left behind, such
 * as fullscreen mode or the non-public exit flag, carries into later tests.
 */
using System.Linq;
using System.Reflection;
using GameCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SpaceStationTycoon.Tests
{
    [Collection("Game")]
    public class MainMenuTests
    {
        readonly GameDriver game;

        public MainMenuTests(GameDriver game)
        {
            this.game = game;
        }

        [Fact]
        public void TheHelpButtonShowsAndHidesTheControls()
        {
            game.Open(new MainMenuScene());

            game.ClickButton("?");
            // Single throws unless exactly one text starts with this prefix, so the help text must
            // stay unique in the scene.
            var controls = game.All<GameCore.UI.Text>().Single(t => t.text.StartsWith("W,A,S,D - move camera"));
            Assert.True(controls.ActiveInScene);

            game.ClickButton("?");
            Assert.False(controls.ActiveInScene);
        }

        [Fact]
        public void QuitEndsTheProgram()
        {
            // The exit request is checked through the non-public _shouldExit field of Game, read
            // by reflection.
            var shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            game.Open(new MainMenuScene());
            try
            {
                game.ClickButton("QUIT");
                Assert.True((bool)shouldExit.GetValue(game.Game));
            }
            finally
            {
                // Clearing the flag in finally keeps the shared Game from exiting before the
                // following tests run, even when the assertion fails.
                shouldExit.SetValue(game.Game, false);
            }
        }

        [Fact]
        public void FullscreenSwitchesAndTheCameraFollows()
        {
            var display = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
            game.Open(new MainMenuScene());

            game.ClickButton("OPTIONS");
            // The last ToggleButton is treated as the fullscreen switch, while OptionsTests clicks
            // the first one to change ScreenEdgeMove, so reordering the toggles breaks both tests.
            game.Click(game.All<GameCore.UI.ToggleButton>().Last().GetRectangle().Center.ToVector2());
            Assert.True(game.Game.IsFullscreen);
            Assert.Equal(new[] { display.Width, display.Height }, new[] { Camera.main.Viewport.Width, Camera.main.Viewport.Height });

            // Both keys are held across one frame so the game sees them down together, which
            // switches back to windowed 1280x720.
            game.Hold(Keys.LeftAlt, Keys.Enter);
            game.Frame();
            game.Release();
            Assert.False(game.Game.IsFullscreen);
            Assert.Equal(new[] { 1280, 720 }, new[] { Camera.main.Viewport.Width, Camera.main.Viewport.Height });
        }
    }
}
