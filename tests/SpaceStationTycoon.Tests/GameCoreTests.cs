/*
 * Checks engine rules that game objects rely on, using the shared GameDriver. It covers enable and
 * disable event order for parent and child transforms, keeping world positions when parenting,
 * bounds containment, and filled or textureless images. For the image tests, each Image is drawn
 * into a small render target and one pixel column is read back.
 */
using System.Collections.Generic;
using System.Linq;
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace SpaceStationTycoon.Tests
{
    /// <summary>The engine's rules that the game's objects rest on: transforms, bounds and images.</summary>
    [Collection("Game")]
    public class GameCoreTests
    {
        /// <summary>
        /// xUnit injects the same GameDriver into every class of the "Game" collection, so all
        /// these tests share one MainGame and run one after another.
        /// </summary>
        readonly GameDriver game;

        public GameCoreTests(GameDriver game)
        {
            this.game = game;
        }

        [Fact]
        public void SwitchingAParentOffAndOnRaisesTheEventsOfEachChildOnce()
        {
            // Open unloads every loaded scene and loads a new menu, so the transforms below are
            // created without leftovers from earlier tests.
            game.Open(new MainMenuScene());
            var parent = new Transform();
            var child = new Transform { Parent = parent };
            var raised = new List<(string, object)>();
            parent.Enable += (sender, e) => raised.Add(("parent on", sender));
            parent.Disable += (sender, e) => raised.Add(("parent off", sender));
            child.Enable += (sender, e) => raised.Add(("child on", sender));
            child.Disable += (sender, e) => raised.Add(("child off", sender));

            parent.SetActive(false);
            parent.SetActive(true);

            // Parent events come before child events in both directions, and each child event
            // fires once per switch.
            Assert.Equal(new (string, object)[] { ("parent off", parent), ("child off", child), ("parent on", parent), ("child on", child) }, raised);
        }

        [Fact]
        public void AChildPlacedInTheWorldStaysThereUnderARotatedParent()
        {
            game.Open(new MainMenuScene());
            // The parent is turned 90 degrees, so any local/world mix-up would visibly move the
            // child.
            var parent = new Transform { Position = new Vector2(100, 0), Rotation = MathHelper.PiOver2 };
            var child = new Transform { Parent = parent };
            // Position is set after Parent and read back in world space, so it must equal what was
            // written.
            child.Position = new Vector2(100, 50);
            Assert.True(Vector2.Distance(new Vector2(100, 50), child.Position) < 0.01f, $"got {child.Position}");

            var adopted = new Transform { Position = new Vector2(0, 50) };
            // Adopting an existing transform keeps its world position, (0, 50), rather than
            // treating it as a local offset.
            adopted.Parent = parent;
            Assert.True(Vector2.Distance(new Vector2(0, 50), adopted.Position) < 0.01f, $"got {adopted.Position}");
        }

        [Fact]
        public void BoundsWithoutAnOffsetStandAroundTheirCentre()
        {
            // With centre (100, 100) and size 32 the box spans 84..116 on each axis. That contains
            // (90, 110) but not (120, 100).
            var bounds = new Bounds(new Vector2(100, 100), new Vector2(32, 32), offset: null);
            Assert.True(bounds.Contains(new Vector2(90, 110)));
            Assert.False(bounds.Contains(new Vector2(120, 100)));
        }

        /// <summary>Draws the image alone on a black 4 x 4 target; true where a pixel of the first column is lit.</summary>
        bool[] DrawFirstColumn(Image image)
        {
            var device = game.Game.GraphicsDevice;
            // Both the target and the batch are disposed when the method returns.
            using var target = new RenderTarget2D(device, 4, 4);
            using var batch = new SpriteBatch(device);
            device.SetRenderTarget(target);
            device.Clear(Color.Black);
            batch.Begin();
            image.Draw(batch);
            batch.End();
            // Switch back to the back buffer so later game frames draw on screen again.
            device.SetRenderTarget(null);
            var pixels = new Color[16];
            target.GetData(pixels);
            // Pixels are row-major and 4 wide, so row r's first column is index r * 4, e.g. row 2
            // is pixels[8].
            return Enumerable.Range(0, 4).Select(row => pixels[row * 4] != Color.Black).ToArray();
        }

        [Fact]
        public void AFilledImageFillsVerticallyAndAnImageWithoutATextureDrawsNothing()
        {
            game.Open(new MainMenuScene());
            // A 4 x 4 all-white texture, so any drawn pixel differs from the black clear colour.
            var texture = new Texture2D(game.Game.GraphicsDevice, 4, 4);
            texture.SetData(Enumerable.Repeat(Color.White, 16).ToArray());

            // Pivot zero puts the image's corner at the target's origin. Half fill from the top
            // lights rows 0 and 1.
            var topToBottom = new Image(texture) { type = Image.Type.Filled, fillDirection = Image.FillDirection.TopToBottom, fillAmount = 0.5f, Pivot = Vector2.Zero };
            Assert.Equal(new[] { true, true, false, false }, DrawFirstColumn(topToBottom));
            var bottomToTop = new Image(texture) { type = Image.Type.Filled, fillDirection = Image.FillDirection.BottomToTop, fillAmount = 0.5f, Pivot = Vector2.Zero };
            Assert.Equal(new[] { false, false, true, true }, DrawFirstColumn(bottomToTop));

            // The cast selects the Texture2D constructor overload over the SlicedTexture one. Size
            // covers the whole target, so any pixel drawn would show.
            var empty = new Image((Texture2D)null) { Pivot = Vector2.Zero, Size = new Vector2(4, 4) };
            Assert.Equal(new[] { false, false, false, false }, DrawFirstColumn(empty));
        }
    }
}
