/*
 * Sets up and runs the main gameplay scene. LoadContent registers fonts, textures, tiled models,
 * sliced panels, sounds and the music track in Assets under string keys, and it loads the saved
 * settings. Initialize then creates the camera, the canvas, GameManager and Player, wires the
 * pause and options menus, and lays out the resource, transfer and wave-timer readouts. After that
 * it asks GameManager to fill the world. Initialize needs LoadContent to have run first, because
 * it reads the settings field and looks assets up by those keys. Each Update refreshes the layout
 * and rewrites the readouts from Player and GameManager before handing on to the base scene.
 */
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Screen = GameCore.Screen;

namespace SpaceStationTycoon
{
    class MainScene : Scene
    {
        /// <summary>
        /// Created in Initialize from the screen viewport and handed to CameraController.
        /// </summary>
        private Camera camera;

        // actions
        BuildMenu buildMenu;

        // ui
        Image resourcePanel, resourceImage;
        /// <summary>
        /// Update rewrites all four of these texts every frame.
        /// </summary>
        Text resourceText, percentageResourceText, transferredResourcesText, waveTimer;
        SpeedUpButton speedUpButton;

        /// <summary>
        /// Set only by Settings.Load in LoadContent, so it is null until LoadContent has run.
        /// Initialize dereferences it.
        /// </summary>
        Settings settings;

        public override void LoadContent()
        {
            // fonts
            Assets.Load<SpriteFont>("MatchupPro", @"fonts/MatchupPro");
            Assets.Load<SpriteFont>("Efforts", @"fonts/Efforts");

            // ui
            var panel = Assets.Load<Texture2D>("panel", @"sprites/interface/panel");
            // panel, panelHighlightBlue and nodeIconTexture are wrapped as sliced textures below.
            // Each load also registers the asset under its first argument, which is the key later
            // GetAsset calls use.
            var panelHighlightBlue = Assets.Load<Texture2D>("panelHighlightBlue", @"sprites/interface/panel_highlight_blue");
            var nodeIconTexture = Assets.Load<Texture2D>("nodeIcon", @"sprites/node_icon");
            var constructionIcon = Assets.Load<Texture2D>("hammerIcon", @"sprites/hammer_icon");
            var shieldIcon = Assets.Load<Texture2D>("shieldIcon", @"sprites/shield_icon");
            var swordIcon = Assets.Load<Texture2D>("swordIcon", @"sprites/sword_icon");
            var crystalIcon = Assets.Load<Texture2D>("crystalIcon", @"sprites/crystal_icon");
            var checkmarkIcon = Assets.Load<Texture2D>("checkmarkIcon", @"sprites/checkmark_icon");
            var disconnectedIcon = Assets.Load<Texture2D>("disconnectedIcon", @"sprites/disconnected_icon");
            var warningIcon = Assets.Load<Texture2D>("warningIcon", @"sprites/warning_icon");
            var directionIcon = Assets.Load<Texture2D>("directionIcon", @"sprites/direction_icon");

            // models
            Assets.Load<TiledTexture>("miner_01", @"models/miner_01");
            Assets.Load<TiledTexture>("node_01", @"models/node_01");
            Assets.Load<TiledTexture>("weapon_base_01", @"models/weapon_base_01");
            Assets.Load<TiledTexture>("asteroid_01", @"models/asteroid_01");
            Assets.Load<TiledTexture>("asteroid_02", @"models/asteroid_02");
            Assets.Load<TiledTexture>("station_01", @"models/station_01");
            Assets.Load<TiledTexture>("ship_01", @"models/ship_01");
            Assets.Load<TiledTexture>("bullet", @"models/bullet");
            Assets.Load<TiledTexture>("missile", @"models/missile");
            Assets.Load<TiledTexture>("enemy_portal_01", @"models/enemy_portal_01");
            Assets.Load<TiledTexture>("station_02", @"models/station_02");

            // framework ui assets 
            Assets.Add("panelSliced", new SlicedTexture(panel, new Vector2(4, 4), new Vector2(12, 12)));
            // Initialize looks up panelHighlightBlueSliced for the resource panel and panelSliced
            // for the speed-up button.
            Assets.Add("panelHighlightBlueSliced", new SlicedTexture(panelHighlightBlue, new Vector2(4, 9), new Vector2(12, 9)));
            Assets.Add("nodeIconSliced", new SlicedTexture(nodeIconTexture, new Vector2(8, 8), new Vector2(8, 8)));
            
            // audio
            Assets.Load<SoundEffect>("click_01", @"sounds/click_01");
            Assets.Load<SoundEffect>("place_01", @"sounds/place_01");
            Assets.Load<SoundEffect>("explosion_02", @"sounds/explosion_02");
            Assets.Load<SoundEffect>("shoot_01", @"sounds/shoot_01");
            Assets.Load<SoundEffect>("hit_01", @"sounds/hit_01");
            Assets.Load<SoundEffect>("invalid_01", @"sounds/invalid_01");
            // Registered under "main", which Initialize plays on a loop.
            Assets.Load<Song>("main", @"sounds/mmp1_main");

            settings = Settings.Load();
        }

        public override void Initialize()
        {
            camera = new Camera(Screen.Viewport, true);

            // canvas is not declared in this class, so it is inherited from Scene. The menus and
            // HUD elements below are parented to it.
            canvas = new Canvas(); // singleton (for now...)

            //ui
            new GameManager();
            // Constructed before the HUD because the code below reads Player.Instance and
            // GameManager.Instance, for the starting resources, the readout texts and the
            // game-over hook.
            new Player();
            new BuildManager();

            // pause menu
            new PauseMenu(canvas).Hide();

            // quest panel
            new QuestPanel(canvas);

            // Reads settings, so it fails if LoadContent has not set it. Screen-edge camera
            // movement follows the saved preference.
            new CameraController(camera).screenEdgeMove = settings.ScreenEdgeMove;

            //options menu
            var options = new OptionsMenu(canvas)
            {
                layout = (r) => r.Position = Screen.Center
            };
            // Starts hidden. Closing it reopens the pause menu through OptionsMenu_Close, and
            // ApplySettings fills its controls from the loaded settings.
            options.Hide();
            options.Close += OptionsMenu_Close;
            options.ApplySettings(settings);

            // Assigned before resourceText is built, so that text's first value is the starting
            // amount.
            Player.Instance.Resources = GameSettings.START_RESOURCES;
            buildMenu = new BuildMenu(canvas);

            // The readout nests three elements. The panel sits at (8,8) on the canvas. The icon is
            // 4 px in and vertically centred at y = 32/2 = 16. The text is placed 16 + 4 = 20 px
            // right of the icon's origin.
            resourcePanel = new Image(Assets.GetAsset<SlicedTexture>("panelHighlightBlueSliced")) { Parent = canvas, Pivot = new Vector2(0, 0), Size = new Vector2(200, 32) };
            resourcePanel.layout = (r) => r.Position = new Vector2(8, 8);

            resourceImage = new Image(Assets.GetAsset<Texture2D>("crystalIcon")) { Parent = resourcePanel, Pivot = new Vector2(0, 0.5f), Size = new Vector2(16, 16) };
            resourceImage.layout = (r) => r.LocalPosition = new Vector2(4, r.Parent.Size.Y / 2);
            
            resourceText = new Text(Assets.GetAsset<SpriteFont>("MatchupPro")) { Parent = resourceImage, Alignment = Alignment.MiddleLeft, Size = new Vector2(100, 32), Pivot = new Vector2(0, 0.5f) };
            resourceText.layout = (r) => r.LocalPosition = new Vector2(r.Parent.Size.X + 4, 0);
            // The (int) cast drops any fraction before the number is concatenated into a string.
            resourceText.text = (int)Player.Instance.Resources + "";
            resourceText.FontSize = 2;
            resourceText.color = new Color(228, 209, 181);
            resourceText.offset = new Vector2(0, -1);

            percentageResourceText = new Text(Assets.GetAsset<SpriteFont>("MatchupPro")) { Parent = canvas };
            // With pivot (1,0) and right alignment, the text ends 8 px from the right edge and
            // grows leftward. The layout lambda reads Screen.Width each time it runs, so the
            // anchor follows the current width.
            percentageResourceText.layout = (r) => r.LocalPosition = new Vector2(Screen.Width - 8, 4);
            percentageResourceText.Alignment = Alignment.TopRight;
            percentageResourceText.Pivot = new Vector2(1, 0);
            percentageResourceText.text = GetPercentageText();
            percentageResourceText.color = Palette.Creme;
            percentageResourceText.FontSize = 2;

            transferredResourcesText = new Text(Assets.GetAsset<SpriteFont>("MatchupPro")) { Parent = percentageResourceText };
            // As a child of the percentage text, this counter sits 32 px below it and shares its
            // right-edge anchor.
            transferredResourcesText.layout = (r) => r.LocalPosition = new Vector2(0, 32);
            transferredResourcesText.Alignment = Alignment.TopRight;
            transferredResourcesText.Pivot = new Vector2(1, 0);
            transferredResourcesText.text = GetTransferredText();
            transferredResourcesText.color = Palette.Creme;

            waveTimer = new Text(Assets.GetAsset<SpriteFont>("MatchupPro")) { Parent = canvas};
            // Centred horizontally via pivot (0.5,0) at half the screen width, 12 px from the top.
            waveTimer.layout = (r) => r.LocalPosition = new Vector2(Screen.Width / 2f, 12);
            waveTimer.Alignment = Alignment.TopCenter;
            waveTimer.Pivot = new Vector2(0.5f, 0);
            waveTimer.text = GetWaveTimerText();
            waveTimer.color = Palette.Creme;

            // Pivot (1,1) anchors the button's bottom-right corner 8 px in from the screen's
            // bottom-right corner.
            speedUpButton = new SpeedUpButton(
                Assets.GetAsset<SlicedTexture>("panelSliced")
            ){
                Parent = canvas,
                Size = new Vector2(128, 38),
                Pivot = new Vector2(1, 1),
                layout = (r) => r.Position = new Vector2(Screen.Width - 8, Screen.Height - 8)
            };

            // Game over removes the build menu, the speed-up button, the resource panel and the
            // transfer counter. The percentage and wave-timer texts are not destroyed here.
            GameManager.Instance.GameOver += () => {
                buildMenu.Destroy();
                speedUpButton.Destroy();
                resourcePanel.Destroy();
                transferredResourcesText.Destroy();
            };

            // World setup runs after the HUD exists, in this order: asteroids, stations, hint
            // lines, enemy portals.
            GameManager.Instance.GenerateAsteroids(GameSettings.ASTEROID_COUNT);
            GameManager.Instance.CreateStations();
            GameManager.Instance.CreateHintLines();
            GameManager.Instance.CreateEnemyPortals();

            MediaPlayer.IsRepeating = true;
            // Starts the track only when nothing is playing, so a song that is already playing is
            // not restarted.
            if (MediaPlayer.State != MediaState.Playing)
            {
                MediaPlayer.Play(Assets.GetAsset<Song>("main"));
            }
        }

        private void OptionsMenu_Close()
        {
            // The ?. makes this do nothing when no PauseMenu instance exists.
            PauseMenu.Instance?.Show();
        }

        private string GetTransferredText()
        {
            // Clamping keeps the shown count within 0 and the limit, and the (int) cast then drops
            // any fraction.
            return $"{(int)Mathf.Clamp(Player.Instance.TransferredResources, 0, GameSettings.TRANSFER_LIMIT)} / {GameSettings.TRANSFER_LIMIT}";
        }

        private string GetPercentageText()
        {
            // The ?? 0 covers a null Player.Instance. The ratio is scaled by 100 and truncated by
            // the (int) cast.
            return $"{(int)((Player.Instance?.TransferredResources ?? 0) / GameSettings.TRANSFER_LIMIT * 100)}% transferred";
        }

        private string GetWaveTimerText()
        {
            // The (int) cast truncates the countdown, so 59.7 seconds shows as "59s".
            return $"next enemy wave in {(int)GameManager.Instance.SpawnTime}s";
        }

        public override void Update()
        {
            // Refreshes the canvas layout each frame. The anchors above read Screen.Width and
            // Screen.Height when they are laid out.
            canvas.UpdateLayout();

            // The readouts are rebuilt every frame by polling Player and GameManager, not in
            // response to change events.
            resourceText.text = (int)Player.Instance.Resources + "";
            transferredResourcesText.text = GetTransferredText();
            percentageResourceText.text = GetPercentageText();
            waveTimer.text = GetWaveTimerText();

            base.Update();
        }
    }
}
