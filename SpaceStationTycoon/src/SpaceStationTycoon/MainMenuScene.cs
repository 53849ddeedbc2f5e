/*
 * Loads the menu's fonts, textures, sounds and music into Assets and reads the saved settings,
 * then builds the main menu. Initialize depends on LoadContent having run first, because it
 * fetches every asset by key and passes the loaded settings to the options menu. The menu has a
 * title, a credit line, a help toggle, start, options and quit buttons, and a hidden options menu,
 * all laid out on one canvas over a background of randomly scattered asteroids and enemy portals.
 * Opening the options hides the three menu buttons, and closing it shows them again. Start fades
 * the screen out and swaps this scene for a loading screen in front of the main scene.
 */
using System;
using System.Text;
using GameCore;
using GameCore.UI;
using Random = GameCore.Random;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace SpaceStationTycoon
{
	class MainMenuScene : Scene
	{
		private Camera camera;
		private Text helpText;
		private Button helpButton;
		private Button startButton;
		private Button optionsButton;
		private Button quitButton;
		private Text titleShadow;
		private Text title;

		/// <summary>
		/// Read from disk in LoadContent and applied to the options menu in Initialize.
		/// </summary>
		private Settings settings;

		public override void LoadContent()
		{
			Assets.Load<SpriteFont>("MatchupPro", "fonts/MatchupPro");
			Assets.Load<SpriteFont>("Improbable", "fonts/Improbable");
			
			Assets.Load<TiledTexture>("asteroid_01", "models/asteroid_01");
			Assets.Load<TiledTexture>("asteroid_02", "models/asteroid_02");
			Assets.Load<TiledTexture>("enemy_portal_01", "models/enemy_portal_01");
			
			var panel = Assets.Load<Texture2D>("panel", "sprites/interface/panel");
			var nodeIconTexture = Assets.Load<Texture2D>("nodeIcon", "sprites/node_icon");
			Assets.Load<Texture2D>("checkmarkIcon", "sprites/checkmark_icon");

			// Every button in this menu reuses this one sliced panel, at sizes of 32x32 and
			// 212x42.
			Assets.Add("panelSliced", new SlicedTexture(panel, new Vector2(4, 4), new Vector2(12, 12)));
			Assets.Add("nodeIconSliced", new SlicedTexture(nodeIconTexture, new Vector2(8, 8), new Vector2(8, 8)));

			Assets.Load<SoundEffect>("click_01", "sounds/click_01");
			Assets.Load<Song>("main", "sounds/mmp1_main");

			settings = Settings.Load();
		}

		public override void Initialize()
		{
			// Resets the global time scale to 1, so the background objects run at normal speed
			// whatever value it held when this scene starts.
			GameCore.Time.TimeScale = 1f;

			camera = new Camera(Screen.Viewport, true);

			canvas = new Canvas();

			// Sits at the same spot as the start button, Center + (0, 64), and starts hidden; its
			// Close event brings the menu buttons back.
			var options = new OptionsMenu(canvas)
			{
				layout = r => r.Position = Screen.Center + new Vector2(0, 64)
			};
			options.Hide();
			options.Close += OptionsMenu_Close;
			options.ApplySettings(settings);

			// Same text and size as the title but orange and 8 units lower, which gives a shadow;
			// it is created before the title.
			titleShadow = new Text(Assets.GetAsset<SpriteFont>("Improbable"))
			{
				Parent = canvas,
				layout = r => r.Position = Screen.Center + new Vector2(0, -192),
				text = "Moebius",
				color = Palette.Orange,
				FontSize = 10f
			};
			title = new Text(Assets.GetAsset<SpriteFont>("Improbable"))
			{
				Parent = canvas,
				layout = r => r.Position = Screen.Center + new Vector2(0, -200),
				text = "Moebius",
				color = Palette.Yellow,
				FontSize = 10f
			};

			var multimediaTechnology = new Text(Assets.GetAsset<SpriteFont>("MatchupPro"))
			{
				Parent = canvas,
				layout = r => r.Position = new Vector2(Screen.Width - 4, Screen.Height - 4),
				Pivot = new Vector2(1, 1),
				Alignment = Alignment.BottomRight,
				text = "MultiMediaTechnology at Example University, MultiMediaProjekt 1 © Alex Sample",
				color = Palette.Gray
			};
			
			helpButton = new Button(Assets.GetAsset<SlicedTexture>("panelSliced"))
			{
				Parent = canvas,
				Size = new Vector2(32, 32),
				Pivot = new Vector2(0, 1),
				layout = r => r.Position = new Vector2(4, Screen.Height - 4)
			};
			helpButton.Click += HelpButton_Click;
			// With the pivot at (0, 1), half the width and minus half the height puts the glyph at
			// (16, -16) inside the 32x32 help button.
			var questionMark = new Text(Assets.GetAsset<SpriteFont>("MatchupPro"))
			{
				Parent = helpButton,
				layout = r => r.LocalPosition = new Vector2(
					r.Parent.Size.X / 2f,
					-r.Parent.Size.Y / 2f
				),
				text = "?",
				color = Palette.Creme
			};
			questionMark.FontSize = 2f;
			var sb = new StringBuilder();
			sb.AppendLine("W,A,S,D - move camera");
			sb.AppendLine("1,2,3 - enter build mode");
			sb.AppendLine("Q - enter destroy mode");
			sb.AppendLine("LMB - place building");
			sb.AppendLine("RMB - exit build/destroy mode");
			sb.AppendLine("TAB - cycle through stations");
			sb.Append("SPACE - focus main station");
			// The local y of -(32 + 4) = -36 puts the text just above the help button with a
			// 4-unit gap; it starts hidden and HelpButton_Click toggles it.
			helpText = new Text(Assets.GetAsset<SpriteFont>("MatchupPro"))
			{
				Parent = helpButton,
				layout = r => r.LocalPosition = new Vector2(
					0,
					-(r.Parent.Size.Y + 4)
				),
				Pivot = new Vector2(0, 1),
				Alignment = Alignment.BottomLeft,
				text = sb.ToString(),
				color = Palette.Gray
			};
			helpText.FontSize = 1.5f;
			helpText.SetActive(false);

			// Start, options and quit are stacked 64 units apart, at Center + 64, 128 and 192,
			// each 212x42.
			startButton = new Button(Assets.GetAsset<SlicedTexture>("panelSliced"))
			{
				Parent = canvas,
				layout = r => r.Position = Screen.Center + new Vector2(0, 64),
				Size = new Vector2(212, 42)
			};
			var startText = new Text(Assets.GetAsset<SpriteFont>("MatchupPro"))
			{
				Parent = startButton,
				text = "START",
				color = Palette.Creme
			};
			startText.FontSize = 2f;

			optionsButton = new Button(Assets.GetAsset<SlicedTexture>("panelSliced"))
			{
				Parent = canvas,
				layout = r => r.Position = Screen.Center + new Vector2(0, 128),
				Size = new Vector2(212, 42)
			};
			var optionsText = new Text(Assets.GetAsset<SpriteFont>("MatchupPro"))
			{
				Parent = optionsButton,
				text = "OPTIONS",
				color = Palette.Creme
			};
			optionsText.FontSize = 2f;

			quitButton = new Button(Assets.GetAsset<SlicedTexture>("panelSliced"))
			{
				Parent = canvas,
				layout = r => r.Position = Screen.Center + new Vector2(0, 192),
				Size = new Vector2(212, 42)
			};
			var quitText = new Text(Assets.GetAsset<SpriteFont>("MatchupPro"))
			{
				Parent = quitButton,
				text = "QUIT",
				color = Palette.Creme
			};
			quitText.FontSize = 2f;

			startButton.Click += StartButton_Click;
			optionsButton.Click += OptionsButton_Click;
			quitButton.Click += QuitButton_Click;

			var asteroid1 = Assets.GetAsset<TiledTexture>("asteroid_01");
			var asteroid2 = Assets.GetAsset<TiledTexture>("asteroid_02");
			// 150 asteroids scattered inside a circle of radius 3000, each with a random texture
			// and rotation. They are not stored in fields.
			for (int i = 0; i < 150; i++)
			{
				TiledTexture texture;
				if (Random.Range(0, 2) == 0) texture = asteroid1;
				else texture = asteroid2;

				Transform a = new Asteroid(texture, 1);
				a.Position = Random.InsideUnitCircle * 3000f;
				a.Rotation = Random.Range(0f, Mathf.PI2);
			}

			// Seven portals sit closer in, inside radius 1000.
			for (int i = 0; i < 7; i++)
			{
				EnemyPortal e = new EnemyPortal();
				e.Position = Random.InsideUnitCircle * 1000f;
				e.Rotation = Random.Range(0f, Mathf.PI2);
			}

			MediaPlayer.IsRepeating = true;
			// A song that is already playing is left running rather than restarted.
			if (MediaPlayer.State != MediaState.Playing)
				MediaPlayer.Play(Assets.GetAsset<Song>("main"));
		}

		private void HelpButton_Click(object sender, ClickEventArgs e)
		{
			// Flips the help text's visibility based on its current ActiveInScene state.
			helpText.SetActive(!helpText.ActiveInScene);
		}

		private void OptionsMenu_Close()
		{
			// Reverses the hiding done in OptionsButton_Click.
			EnableMenuButtons(true);
		}

		private void StartButton_Click(object sender, ClickEventArgs e)
		{
			Assets.GetAsset<SoundEffect>("click_01").Play(0.8f * AudioManager.EffectVolume, 0, 0);

			ScreenFade f = new ScreenFade(GameSettings.SCREEN_FADE_DURATION);
			// The button is disabled so further clicks cannot start another fade. When the fade-in
			// finishes, this scene is unloaded and a loading screen that wraps a new MainScene is
			// loaded.
			startButton.Interactable = false;
			f.FadeInDone += () =>
			{
				SceneManager.UnloadScene(SceneManager.ActiveScene);
				SceneManager.LoadScene(new LoadingScreen(new MainScene()), true);
			};
			f.FadeIn(false);
		}

		private void OptionsButton_Click(object sender, ClickEventArgs e)
		{
			Assets.GetAsset<SoundEffect>("click_01").Play(0.8f * AudioManager.EffectVolume, 0, 0);
			EnableMenuButtons(false);
			OptionsMenu.Instance.Show();
		}

		private void QuitButton_Click(object sender, ClickEventArgs e)
		{
			Assets.GetAsset<SoundEffect>("click_01").Play(0.8f * AudioManager.EffectVolume, 0, 0);
			SceneManager.Game.Exit();
		}

		private void EnableMenuButtons(bool active)
		{
			startButton.SetActive(active);
			optionsButton.SetActive(active);
			quitButton.SetActive(active);
		}

		public override void Update()
		{
			// Re-runs the layout lambdas every frame, since they read Screen values each time they
			// run.
			canvas.UpdateLayout(null);

			// The zoom swings between 0.70 and 0.80 with a period of 2π/0.2 ≈ 31.4 TotalTime
			// units.
			camera.Zoom = 0.75f + Mathf.Sin(GameCore.Time.TotalTime * 0.2f) * 0.05f;

			base.Update();
		}
	}
}
