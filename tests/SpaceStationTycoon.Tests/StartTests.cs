/*
 * Checks the state right after the program starts: the first scene is a MainMenuScene with a
 * camera and the screen is 1280x720. It also checks that the title and the three menu labels are
 * present in that scene, matched by exact text.
 */
using System.Linq;
using GameCore;
using Xunit;

namespace SpaceStationTycoon.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        readonly GameDriver game;

        public StartTests(GameDriver game)
        {
            this.game = game;
        }

        [Fact]
        public void StartingTheProgramOpensTheMainMenu()
        {
            Assert.IsType<MainMenuScene>(game.StartScene);
            Assert.NotNull(game.StartCamera);
            Assert.Equal(new[] { 1280, 720 }, new[] { Screen.Width, Screen.Height });
            foreach (var label in new[] { "Moebius", "START", "OPTIONS", "QUIT" })
                Assert.NotNull(game.All<GameCore.UI.Text>(game.StartScene).FirstOrDefault(t => t.text == label));
        }
    }
}
