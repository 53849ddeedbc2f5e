using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SpaceStationTycoon.Tests
{
    /// <summary>
    ///     The one MainGame of the test run, created as Program.Main creates it and started with RunOneFrame
    ///     (it needs a display: xvfb-run).
    ///     Frames go through MainGame.Update with a test clock; keys go into the keyboard list of MonoGame's
    ///     SDL platform, the pointer is moved with Mouse.SetPosition and the buttons are pressed with xdotool.
    /// </summary>
    public sealed class GameDriver
    {
        /// <summary>
        /// Reaches protected and private members of MonoGame and of SceneManager.
        /// </summary>
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Update and Draw are called directly, so frames run on the test clock instead of the game
        /// loop.
        /// </summary>
        static readonly MethodInfo update = typeof(Game).GetMethod("Update", Hidden);
        static readonly MethodInfo draw = typeof(Game).GetMethod("Draw", Hidden);
        /// <summary>
        /// Keyboard reads its state from this list, so adding keys holds them down until they are
        /// cleared.
        /// </summary>
        static readonly List<Keys> keys = (List<Keys>)typeof(Keyboard).GetField("_keys", Hidden).GetValue(null);
        static readonly FieldInfo scrollY = typeof(Mouse).GetField("ScrollY", Hidden);
        /// <summary>
        /// Read once; this relies on SceneManager keeping the same collection objects for the whole
        /// run.
        /// </summary>
        static readonly HashSet<Scene> loaded = (HashSet<Scene>)typeof(SceneManager).GetField("loaded", Hidden).GetValue(null);
        static readonly List<Scene> added = (List<Scene>)typeof(SceneManager).GetField("addedScenes", Hidden).GetValue(null);

        readonly object platform;
        readonly MethodInfo pumpEvents;
        TimeSpan total;

        internal MainGame Game { get; }
        internal Scene StartScene { get; }
        internal Camera StartCamera { get; }

        public GameDriver()
        {
            // Each run starts from default settings; File.Delete does nothing when the file is
            // absent.
            System.IO.File.Delete(Settings.FILE_NAME);
            Game = new MainGame();
            platform = typeof(Game).GetField("Platform", Hidden).GetValue(Game);
            // No game loop runs, so SDL events are pumped by hand.
            pumpEvents = platform.GetType().GetMethod("SdlRunLoop", Hidden);
            // One frame creates the start scene and camera, kept for tests that compare against
            // them.
            Game.RunOneFrame();
            StartScene = SceneManager.ActiveScene;
            StartCamera = Camera.main;
        }

        internal static bool IsLoaded(Scene scene) => loaded.Contains(scene);

        internal void Frame(float seconds = 1 / 60f)
        {
            var elapsed = TimeSpan.FromSeconds(seconds);
            total += elapsed;
            // Events first, so input given since the last frame is seen by this Update.
            pumpEvents.Invoke(platform, null);
            update.Invoke(Game, new object[] { new GameTime(total, elapsed) });
        }

        internal void Run(float seconds, float step = 1 / 60f)
        {
            // Rounded because float division can fall just short: 1 s at 1/60 is 60 frames, 0.5 s
            // at 0.1 is 5.
            for (int frame = (int)Math.Round(seconds / step); frame > 0; frame--)
                Frame(step);
        }

        internal bool RunUntil(Func<bool> condition, float seconds, float step = 1 / 60f)
        {
            // The condition is checked before every frame and once more after the last one, so
            // false means time ran out.
            for (int frame = (int)Math.Round(seconds / step); frame > 0 && !condition(); frame--)
                Frame(step);
            return condition();
        }

        /// <summary>
        /// Zero elapsed time, so drawing never moves the clock.
        /// </summary>
        internal void Draw() => draw.Invoke(Game, new object[] { new GameTime(total, TimeSpan.Zero) });

        internal void Hold(params Keys[] pressed)
        {
            keys.AddRange(pressed);
        }

        internal void Release()
        {
            keys.Clear();
        }

        internal void Press(params Keys[] pressed)
        {
            Hold(pressed);
            // One frame held and one released, so the game sees the key go down and then up.
            Frame();
            Release();
            Frame();
        }

        internal void Scroll(int amount)
        {
            // The scroll value is a running total, so the amount is added to it.
            scrollY.SetValue(null, (int)scrollY.GetValue(null) + amount);
            Frame();
        }

        internal void MoveMouse(Vector2 screenPosition)
        {
            // Takes effect on the next Frame.
            Mouse.SetPosition((int)screenPosition.X, (int)screenPosition.Y);
        }

        internal void MouseDown(int button = 0) => Xdotool("mousedown", button, ButtonState.Pressed);

        internal void MouseUp(int button = 0) => Xdotool("mouseup", button, ButtonState.Released);

        internal void Click(Vector2 screenPosition, int button = 0)
        {
            MoveMouse(screenPosition);
            // A frame after each step, so hover, press and release arrive in separate frames.
            Frame();
            MouseDown(button);
            Frame();
            MouseUp(button);
            Frame();
        }

        internal void ClickWorld(Vector2 worldPosition, int button = 0) => Click(Camera.WorldToViewportPoint(worldPosition), button);

        /// <summary>Presses or releases a real button, and waits until SDL has seen it.</summary>
        void Xdotool(string action, int button, ButtonState expected)
        {
            // Index 0, 1, 2 means left, right, middle; X numbers these buttons 1, 3 and 2.
            using (var process = Process.Start("xdotool", $"{action} {new[] { 1, 3, 2 }[button]}"))
                process.WaitForExit();

            var watch = Stopwatch.StartNew();
            // Waits up to 2 s, pumping SDL every 5 ms; the assert fails the test if the button
            // never changed.
            while (ButtonOf(Mouse.GetState(), button) != expected && watch.ElapsedMilliseconds < 2000)
            {
                System.Threading.Thread.Sleep(5);
                pumpEvents.Invoke(platform, null);
            }
            Assert.Equal(expected, ButtonOf(Mouse.GetState(), button));
        }

        static ButtonState ButtonOf(MouseState state, int button) =>
            new[] { state.LeftButton, state.RightButton, state.MiddleButton }[button];

        /// <summary>The live objects of a type in the active scene.</summary>
        internal IEnumerable<T> All<T>(Scene scene = null) => (scene ?? SceneManager.ActiveScene).layers.Values
            .SelectMany(layer => layer).OfType<T>().Where(o => !((GameObject)(object)o).IsDestroyed);

        /// <summary>
        /// SingleOrDefault throws when two active labels share the text, and gives null when none
        /// does.
        /// </summary>
        internal Text Label(string text, Scene scene = null) => All<Text>(scene).SingleOrDefault(t => t.text == text && t.ActiveInScene);

        internal Button ButtonOf(string text, Scene scene = null) => (Button)Label(text, scene)?.Parent;

        internal void ClickButton(string text) => Click(ButtonOf(text).GetRectangle().Center.ToVector2());

        /// <summary>Enters build mode with the building's key, clicks the place and leaves build mode with a right click.</summary>
        internal Building Build(Keys key, Vector2 worldPosition)
        {
            var count = GameManager.Instance.buildings.Count;
            Press(key);
            ClickWorld(worldPosition);
            ClickWorld(worldPosition, 1);
            // Null when no building was added, as when placement is refused; this assumes a new
            // building goes last in the list.
            return GameManager.Instance.buildings.Count > count ? GameManager.Instance.buildings.Last() : null;
        }

        /// <summary>Moves the asteroids within the radius far away, so that a test knows which asteroid is near.</summary>
        internal void MoveAsteroidsAway(Vector2 center, float radius)
        {
            foreach (var asteroid in GameManager.Instance.asteroids.Where(a => Vector2.Distance(a.Position, center) < radius))
                asteroid.Position = new Vector2(9000, 9000);
        }

        /// <summary>Leaves every scene and loads the given one, as the game's own scene changes do.</summary>
        internal T Open<T>(T scene) where T : Scene
        {
            // Drops held keys so that none leaks into the next scene.
            Release();
            foreach (var old in loaded)
                SceneManager.UnloadScene(old);
            // Scene additions still pending from an earlier test are discarded as well.
            added.Clear();
            SceneManager.LoadScene(scene);
            Frame();
            Frame();
            return scene;
        }

        /// <summary>A new game, loaded through the loading screen as Retry and Replay load it.</summary>
        internal MainScene StartGame()
        {
            return FinishLoading(Open(new LoadingScreen(new MainScene())));
        }

        /// <summary>Waits for the loading screen's scene, presses a key and returns the new game.</summary>
        internal MainScene FinishLoading(LoadingScreen loadingScreen)
        {
            // At most 30 steps of 0.1 s for the prompt to appear.
            Assert.True(RunUntil(() => Label("Press any key to continue", loadingScreen) != null, 3, 0.1f));
            Press(Keys.Enter);
            Assert.True(RunUntil(() => !IsLoaded(loadingScreen), 2, 0.05f));
            Run(0.5f, 0.1f);
            // Every game starts with the pointer at the screen centre.
            MoveMouse(Screen.Center);
            return (MainScene)SceneManager.ActiveScene;
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameDriver>
    {
    }
}
