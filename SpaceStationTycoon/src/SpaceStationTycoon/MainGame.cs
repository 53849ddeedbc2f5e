using GameCore;
using GameCore.UI;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Scene = GameCore.Scene;

namespace SpaceStationTycoon
{
  public class MainGame : Game
  {
    private readonly GraphicsDeviceManager graphics;
    private SpriteBatch spriteBatch;
    private RenderTarget2D screenRenderTarget;
    private Scene main;

    public bool IsFullscreen
    {
      get => graphics.IsFullScreen;

      set
      {
        if (graphics.IsFullScreen != value)
        {
          graphics.PreferredBackBufferWidth =
            value ? GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width : Screen.StandardWidth;
          graphics.PreferredBackBufferHeight =
            value ? GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height : Screen.StandardHeight;
          graphics.ApplyChanges();
          graphics.ToggleFullScreen();
          screenRenderTarget.Dispose();
          screenRenderTarget = new RenderTarget2D(GraphicsDevice, (int)(Screen.Width / Screen.Scale), (int)(Screen.Height / Screen.Scale));
          Camera.main.Viewport = GraphicsDevice.Viewport;
        }
      }
    }

    public MainGame()
    {
      graphics = new GraphicsDeviceManager(this);
      Content.RootDirectory = "Content";

      graphics.SynchronizeWithVerticalRetrace = true;
    }

    protected override void Initialize()
    {
      Random.Initialize();
      Screen.Initialize(GraphicsDevice);
      TextureGenerator.Initialize(GraphicsDevice);
      Input.Initialize();
      SceneManager.Initialize(Content, this);

      IsMouseVisible = true;

      main = new MainMenuScene();
      SceneManager.LoadScene(main);

      if (Settings.Load().Fullscreen)
      {
        graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
        graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
        graphics.ApplyChanges();
        graphics.ToggleFullScreen();
        Camera.main.Viewport = GraphicsDevice.Viewport;
      }
      else
      {
        graphics.PreferredBackBufferWidth = Screen.StandardWidth;
        graphics.PreferredBackBufferHeight = Screen.StandardHeight;
        graphics.ApplyChanges();
      }

      screenRenderTarget = new RenderTarget2D(GraphicsDevice, (int)(Screen.Width / Screen.Scale), (int)(Screen.Height / Screen.Scale));

      base.Initialize();
    }

    protected override void LoadContent()
    {
      spriteBatch = new SpriteBatch(GraphicsDevice);

#if DEBUG
      Gizmos.Icons.audioSourceIcon = Content.Load<Texture2D>("sprites/gizmos/audiosource");
      Gizmos.Icons.particleSystemIcon = Content.Load<Texture2D>("sprites/gizmos/particlesystem");
      Gizmos.Initialize(spriteBatch, Content.Load<SpriteFont>("fonts/Efforts"));
#endif
      Cursor.Add(Content.Load<Texture2D>("sprites/cursors/cursor"), "default");
      Cursor.Add(Content.Load<Texture2D>("sprites/cursors/cursor_build"), "build");
      Cursor.Add(Content.Load<Texture2D>("sprites/cursors/cursor_delete"), "destroy");
      Cursor.SetCursor("default");
    }

    protected override void UnloadContent()
    {
    }

    protected override void Update(GameTime gameTime)
    {
      Time.UpdateTime(gameTime);
      Input.UpdateState();

      SceneManager.UpdateScenes();

#if DEBUG
      if (Input.GetKeyDown(Keys.F3))
      {
        Gizmos.enabled = !Gizmos.enabled;
      }
#endif
      if (Input.GetKey(Keys.LeftAlt) && Input.GetKeyDown(Keys.Enter))
      {
        IsFullscreen = !IsFullscreen;
      }

      Input.RefreshCache();

      FrameCounter.UpdateTime();
      base.Update(gameTime);
    }

    protected override void Draw(GameTime gameTime)
    {
      GraphicsDevice.SetRenderTarget(screenRenderTarget);
      GraphicsDevice.Clear(Color.Black);

      SceneManager.DrawScenes(spriteBatch);
      GraphicsDevice.SetRenderTarget(null);

      spriteBatch.Begin(
        sortMode: SpriteSortMode.Deferred,
        samplerState: SamplerState.PointClamp);
      spriteBatch.Draw(screenRenderTarget,
        new Rectangle(0, 0, Screen.Width, Screen.Height),
        Color.White);
      spriteBatch.End();

      FrameCounter.Update();
      base.Draw(gameTime);
    }
  }
}
