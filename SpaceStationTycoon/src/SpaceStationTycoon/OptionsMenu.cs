/*
 * Builds the settings screen: three volume sliders, a camera speed slider, screen-edge and
 * fullscreen toggles, and a back button, all laid out relative to one background panel. Slider and
 * toggle handlers apply each change immediately to AudioManager, MediaPlayer, the CameraController
 * instance or the MainGame window. ApplySettings loads a saved Settings object into the controls.
 * Back, or Escape, saves the current control values through Settings.Save, hides the menu and
 * raises Close. The most recently constructed menu is exposed through the static Instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SpaceStationTycoon
{
    using GameCore;
    using GameCore.UI;

    internal class OptionsMenu : RectTransform
    {
        public delegate void CloseEventHandler();
        /// <summary>
        /// Raised after the settings are saved and the menu is hidden, so listeners already see it
        /// inactive.
        /// </summary>
        public event CloseEventHandler Close;

        /// <summary>
        /// Assigned in the constructor, so each new menu replaces the previous one.
        /// </summary>
        public static OptionsMenu Instance { get; private set; }
        
        private readonly Image backgroundImage;
        private readonly Slider masterVolumeSlider;
        private readonly Slider effectsVolumeSlider;
        private readonly Slider musicVolumeSlider;
        private readonly ToggleButton edgeScreenToggle;
        private readonly Button backButton;
        private readonly Slider cameraSpeedSlider;
        private readonly ToggleButton fullScreenToggle;

        public OptionsMenu(Canvas canvas)
        {
            Instance = this;
            Parent = canvas;
            // The background follows the menu's Position through its layout callback, and every
            // control below is laid out relative to it.
            backgroundImage = new Image(Scene.Assets.GetAsset<SlicedTexture>("panelSliced"))
            {
                Parent = this, layout = r => r.Position = Position, Size = new Vector2(450f, 350f)
            };
            
            // Each row places a slider at x -50 and its label at x -200. Rows run from y -135 down
            // the panel in steps of 35 to y 35. The volume sliders start from the current
            // AudioManager values.
            masterVolumeSlider = new Slider(Scene.Assets.GetAsset<SlicedTexture>("panelSliced"),
                Scene.Assets.GetAsset<SlicedTexture>("nodeIconSliced"), new Vector2(20, 20))
            { Parent = backgroundImage, Size = new Vector2(250, 6), 
                layout = r => r.LocalPosition = new Vector2(-50, -135), Pivot = new Vector2(0, 0.5f), Value = AudioManager.MasterVolume };
            
            new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro")) { Parent = backgroundImage,
                layout = r => r.LocalPosition = new Vector2(-200, -135), Alignment = Alignment.CenterLeft, text = "Master Volume:", color = Palette.Creme };
            // Subscribed after the initializer sets Value, so that first assignment cannot reach
            // the handler.
            masterVolumeSlider.ValueChanged += MasterVolumeSlider_ValueChanged;

            effectsVolumeSlider = new Slider(Scene.Assets.GetAsset<SlicedTexture>("panelSliced"),
                Scene.Assets.GetAsset<SlicedTexture>("nodeIconSliced"), new Vector2(20, 20))
            { Parent = backgroundImage, Size = new Vector2(250, 6), 
                layout = r => r.LocalPosition = new Vector2(-50, -100), Pivot = new Vector2(0, 0.5f), Value = AudioManager.EffectVolume };
            
            new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro")) { Parent = backgroundImage,
                layout = r => r.LocalPosition = new Vector2(-200, -100), Alignment = Alignment.CenterLeft, text = "Sound Effects Volume:", color = Palette.Creme };
            effectsVolumeSlider.ValueChanged += EffectsVolumeSlider_ValueChanged;

            musicVolumeSlider = new Slider(Scene.Assets.GetAsset<SlicedTexture>("panelSliced"),
                Scene.Assets.GetAsset<SlicedTexture>("nodeIconSliced"), new Vector2(20, 20))
            { Parent = backgroundImage, Size = new Vector2(250, 6), 
                layout = r => r.LocalPosition = new Vector2(-50, -65), Pivot = new Vector2(0, 0.5f), Value = AudioManager.MusicVolume };
            
            new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro")) { Parent = backgroundImage,
                layout = r => r.LocalPosition = new Vector2(-200, -65), Alignment = Alignment.CenterLeft, text = "Music Volume:", color = Palette.Creme };
            musicVolumeSlider.ValueChanged += MusicVolumeSlider_ValueChanged;

            // The toggle starts in its default state, not the camera's current setting, until
            // ApplySettings sets it.
            edgeScreenToggle = new ToggleButton(Scene.Assets.GetAsset<SlicedTexture>("panelSliced"), Scene.Assets.GetAsset<Texture2D>("checkmarkIcon"))
            { Parent = backgroundImage, layout = r => r.LocalPosition = new Vector2(200, -35) }; 
            
            new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro")) { Parent = backgroundImage,
                layout = r => r.LocalPosition = new Vector2(-200, -35), Alignment = Alignment.CenterLeft, text = "Enable Screen Edge Movement:", color = Palette.Creme };
            edgeScreenToggle.Click += EdgeScreenToggle_Click;
            
            cameraSpeedSlider = new Slider(Scene.Assets.GetAsset<SlicedTexture>("panelSliced"),
                Scene.Assets.GetAsset<SlicedTexture>("nodeIconSliced"), new Vector2(20, 20))
            { Parent = backgroundImage, Size = new Vector2(250, 6), 
                layout = r => r.LocalPosition = new Vector2(-50, -5), Pivot = new Vector2(0, 0.5f), Value = 0.5f };
            
            new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro")) { Parent = backgroundImage,
                layout = r => r.LocalPosition = new Vector2(-200, -5), Alignment = Alignment.CenterLeft, text = "Camera Speed:", color = Palette.Creme };
            cameraSpeedSlider.ValueChanged += CameraSpeedSlider_ValueChanged;
            
            fullScreenToggle = new ToggleButton(Scene.Assets.GetAsset<SlicedTexture>("panelSliced"), Scene.Assets.GetAsset<Texture2D>("checkmarkIcon"))
                { Parent = backgroundImage, layout = r => r.LocalPosition = new Vector2(200, 35), }; 
            
            new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro")) { Parent = backgroundImage,
                layout = r => r.LocalPosition = new Vector2(-200, 35), Alignment = Alignment.CenterLeft, text = "Enable Fullscreen:", color = Palette.Creme };
            fullScreenToggle.Click += FullScreenToggle_Click;
            
            backButton = new Button(Scene.Assets.GetAsset<SlicedTexture>("panelSliced")) { Parent = backgroundImage,
                layout = r => r.LocalPosition = new Vector2(0, r.Parent.Size.Y / 2f - 28f), Size = new Vector2(100, 32) };
            new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro")){ Parent = backButton, text = "Back", color = Palette.Creme};
            backButton.Click += BackButton_Click;
        }

        private void FullScreenToggle_Click(object sender, ClickEventArgs e)
        {
            // Takes effect only when the running game is a MainGame; otherwise the toggle changes
            // nothing.
            if (SceneManager.Game is MainGame game)
            {
                game.IsFullscreen = fullScreenToggle.IsChecked;
            }
        }

        private void CameraSpeedSlider_ValueChanged(object sender, SliderValueChangedEventArgs e)
        {
            if (CameraController.Instance != null)
            {
                // Maps the slider's 0 to 1 range onto speeds from 300 to 900, so 0.25 gives 450.
                // Skipped when no camera controller exists.
                CameraController.Instance.movementSpeed = Mathf.Map(e.NewValue, 0f, 1f, 300f, 900);
            }
        }

        private void EdgeScreenToggle_Click(object sender, ClickEventArgs e)
        {
            if (CameraController.Instance != null)
            {
                CameraController.Instance.screenEdgeMove = edgeScreenToggle.IsChecked;
            }
        }

        /// <summary>
        /// Loads a saved Settings object into the controls. Camera speed is stored as a real speed
        /// and is converted back to the slider's 0 to 1 range.
        /// </summary>
        public void ApplySettings(Settings settings)
        {
            masterVolumeSlider.Value = settings.MasterVolume;
            effectsVolumeSlider.Value = settings.EffectsVolume;
            musicVolumeSlider.Value = settings.MusicVolume;
            edgeScreenToggle.IsChecked = settings.ScreenEdgeMove;
            // The inverse of the save mapping: a saved speed of 450 becomes 0.25.
            cameraSpeedSlider.Value = Mathf.Map(settings.CameraMoveSpeed, 300f, 900f, 0f, 1f);
            fullScreenToggle.IsChecked = settings.Fullscreen;
        }

        private void BackButton_Click(object sender, ClickEventArgs e)
        {
            Scene.Assets.GetAsset<SoundEffect>("click_01").Play(0.8f * AudioManager.EffectVolume, 0, 0);
            // Writes every control's current value to the saved settings.
            Settings.Save(new Settings()
            {
                MasterVolume = masterVolumeSlider.Value,
                EffectsVolume = effectsVolumeSlider.Value,
                MusicVolume = musicVolumeSlider.Value,
                ScreenEdgeMove = edgeScreenToggle.IsChecked,
                CameraMoveSpeed = Mathf.Map(cameraSpeedSlider.Value, 0, 1, 300, 900),
                Fullscreen = (SceneManager.Game as MainGame)?.IsFullscreen ?? false
            });
            Hide();
            Close?.Invoke();
        }

        private void MusicVolumeSlider_ValueChanged(object sender, SliderValueChangedEventArgs e)
        {
            AudioManager.MusicVolume = e.NewValue;
            // Pushes the new music volume to MediaPlayer, which plays the background music.
            MediaPlayer.Volume = AudioManager.MusicVolume;
        }

        private void EffectsVolumeSlider_ValueChanged(object sender, SliderValueChangedEventArgs e)
        {
            // Only stored here; sounds read AudioManager.EffectVolume when they play, as the back
            // click and Building's explosion do.
            AudioManager.EffectVolume = e.NewValue;
        }

        private void MasterVolumeSlider_ValueChanged(object sender, SliderValueChangedEventArgs e)
        {
            AudioManager.MasterVolume = e.NewValue;
            // After a master change, MediaPlayer is refreshed from AudioManager.MusicVolume rather
            // than from the new master value.
            MediaPlayer.Volume = AudioManager.MusicVolume;
        }

        public override void Update()
        {
            // Escape takes the same path as the back button, passing null event arguments, so it
            // also saves the settings and raises Close.
            if (Input.GetKeyDown(Keys.Escape))
            {
                BackButton_Click(this, null);
            }
            base.Update();
        }

        public void Show()
        {
            SetActive(true);
        }

        /// <summary>
        /// Hiding alone neither saves the settings nor raises Close; only BackButton_Click does
        /// both.
        /// </summary>
        public void Hide()
        {
            SetActive(false);
        }
    }
}
