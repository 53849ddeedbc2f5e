/*
 * Exercises the options menu by dragging its sliders and clicking its toggles through the shared
 * game driver. It then checks the AudioManager volumes and the saved settings file, and that a
 * fresh main menu or game start applies the saved values again. The sliders are used by position:
 * master, effects, music, then camera speed. Settings.FILE_NAME lives on disk and is shared, so
 * the tests delete it when done and reset the volumes to 1.
 */
using System.IO;
using System.Linq;
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SpaceStationTycoon.Tests
{
    [Collection("Game")]
    public class OptionsTests
    {
        readonly GameDriver game;

        public OptionsTests(GameDriver game)
        {
            this.game = game;
        }

        /// <summary>Presses the bar at its left end and drags the mouse to the value.</summary>
        void Drag(Slider slider, float value)
        {
            // The press lands one pixel inside the bar's left end at mid-height. The target x is
            // value * width past that end, so for a 200-wide bar and 0.5 it lies 100 pixels to the
            // right. The extra 40 pixels down leave the bar vertically, and the assertions still
            // expect the value to follow.
            var left = slider.GetRectanglePosition() + new Vector2(1, slider.Size.Y / 2);
            game.MoveMouse(left);
            // A frame after each input step lets the game see the hover, press, move and release
            // as separate updates.
            game.Frame();
            game.MouseDown();
            game.Frame();
            game.MoveMouse(left + new Vector2(value * slider.Size.X - 1, 40));
            game.Frame();
            game.MouseUp();
            game.Frame();
        }

        Slider[] OpenOptions()
        {
            game.Open(new MainMenuScene());
            game.ClickButton("OPTIONS");
            // Callers index this array, so the sliders must come back in their on-screen order.
            return game.All<Slider>().ToArray();
        }

        [Fact]
        public void MovingTheVolumeSlidersChangesTheVolumes()
        {
            var sliders = OpenOptions();

            Drag(sliders[0], 0.5f);
            // Master is stored as dragged, while music is scaled by it and the result is pushed to
            // MediaPlayer.Volume.
            Assert.Equal(0.5f, AudioManager.MasterVolume);
            Assert.Equal(AudioManager.MusicVolume, MediaPlayer.Volume);

            Drag(sliders[1], 0.2f);
            // Effects and music are the product of master and their own slider, for example 0.5 *
            // 0.2 = 0.1. They are compared to three decimals because of float rounding.
            Assert.Equal(0.5f * 0.2f, AudioManager.EffectVolume, 3);

            Drag(sliders[2], 0.8f);
            Assert.Equal(0.5f * 0.8f, AudioManager.MusicVolume, 3);
            Assert.Equal(AudioManager.MusicVolume, MediaPlayer.Volume);
        }

        [Fact]
        public void BackSavesTheSettingsAndTheNextStartAppliesThem()
        {
            try
            {
                var sliders = OpenOptions();
                Drag(sliders[0], 0.5f);
                Drag(sliders[1], 0.2f);
                Drag(sliders[2], 0.8f);
                // Dragging to the right end gives the top camera speed, saved as 900 against the
                // default of 600.
                Drag(sliders[3], 1f);
                // The first toggle is screen-edge movement, which is on by default, so one click
                // saves false.
                game.Click(game.All<ToggleButton>().First().GetRectangle().Center.ToVector2());
                game.ClickButton("Back");

                Assert.NotNull(game.Label("START"));
                // The file holds the raw slider values, not the products that AudioManager holds.
                var saved = JObject.Parse(File.ReadAllText(Settings.FILE_NAME));
                Assert.Equal(0.5f, (float)saved["MasterVolume"]);
                Assert.Equal(0.2f, (float)saved["EffectsVolume"]);
                Assert.Equal(0.8f, (float)saved["MusicVolume"]);
                Assert.False((bool)saved["ScreenEdgeMove"]);
                Assert.Equal(900f, (float)saved["CameraMoveSpeed"]);

                // Forcing the volumes to 1 means the next asserts pass only if opening the main
                // menu reloads the file.
                AudioManager.MasterVolume = AudioManager.EffectVolume = AudioManager.MusicVolume = 1;
                game.Open(new MainMenuScene());
                Assert.Equal(0.5f, AudioManager.MasterVolume);
                Assert.Equal(0.5f * 0.8f, AudioManager.MusicVolume, 3);

                // The camera settings are read from CameraController.Instance once a game has
                // started.
                game.StartGame();
                Assert.Equal(900f, CameraController.Instance.movementSpeed);
                Assert.False(CameraController.Instance.screenEdgeMove);
            }
            finally
            {
                File.Delete(Settings.FILE_NAME);
                AudioManager.MasterVolume = AudioManager.EffectVolume = AudioManager.MusicVolume = 1;
            }
        }

        [Fact]
        public void EscapeClosesTheOptionsLikeBack()
        {
            OpenOptions();
            Assert.Null(game.Label("START"));

            // The main menu labels are absent while the options are open, and Escape brings them
            // back.
            game.Press(Keys.Escape);
            Assert.False(OptionsMenu.Instance.ActiveInScene);
            Assert.NotNull(game.Label("START"));
            Assert.NotNull(game.Label("OPTIONS"));
            Assert.NotNull(game.Label("QUIT"));

            game.StartGame();
            game.Press(Keys.Escape);
            // In game, Escape opens the pause menu, whose button is labelled "Options". Escape
            // from there returns to the pause menu, and the game stays paused.
            game.ClickButton("Options");
            Assert.True(OptionsMenu.Instance.ActiveInScene);
            Assert.False(PauseMenu.Instance.ActiveInScene);

            game.Press(Keys.Escape);
            Assert.False(OptionsMenu.Instance.ActiveInScene);
            Assert.True(PauseMenu.Instance.ActiveInScene);
            Assert.True(GameManager.Instance.paused);
            File.Delete(Settings.FILE_NAME);
        }

        [Fact]
        public void AMissingOrBrokenSettingsFileGivesTheDefaults()
        {
            try
            {
                // null stands for a missing file and "{ broken" for unparsable JSON. Both must
                // yield the defaults.
                foreach (var content in new[] { null, "{ broken" })
                {
                    File.Delete(Settings.FILE_NAME);
                    if (content != null)
                        File.WriteAllText(Settings.FILE_NAME, content);

                    var settings = Settings.Load();
                    // Defaults are all volumes at 1, screen-edge movement on, camera speed 600,
                    // and windowed.
                    Assert.Equal(new object[] { 1f, 1f, 1f, true, 600f, false },
                        new object[] { settings.MasterVolume, settings.EffectsVolume, settings.MusicVolume,
                            settings.ScreenEdgeMove, settings.CameraMoveSpeed, settings.Fullscreen });
                }
            }
            finally
            {
                File.Delete(Settings.FILE_NAME);
            }
        }
    }
}
