/*
 * Pause overlay built as a panel with Resume, Options and Quit buttons, stored as the static
 * Instance each time one is constructed. Resume and Escape both call
 * GameManager.Instance.Pause(false); Options shows OptionsMenu.Instance and hides this menu. Quit
 * opens a confirmation dialog that hides the menu when it opens; Yes fades to black, unloads the
 * active scene, loads the main menu and fades back out, while No destroys the dialog and shows the
 * menu again. Every button plays the click_01 sound scaled by AudioManager.EffectVolume.
 */
using GameCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using UI = GameCore.UI;

namespace SpaceStationTycoon;

internal class PauseMenu : UI.RectTransform
{
    private readonly UI.Image backgroundImage;
    public readonly UI.Button resumeButton;
    private readonly UI.Button optionsButton;
    private readonly UI.Button quitButton;
    private bool open;
    public static PauseMenu Instance { get; private set; }

    /// <summary>
    /// The panelSliced and MatchupPro assets must already be registered, since every element
    /// fetches them from Scene.Assets during construction.
    /// </summary>
    public PauseMenu(UI.Canvas canvas)
    {
        Instance = this;
        Parent = canvas;

        backgroundImage = new UI.Image(Scene.Assets.GetAsset<UI.SlicedTexture>("panelSliced"))
                          {
                              Parent = this
                          };
        // The panel is centered on screen at 326 by 226; the buttons below are parented to it and
        // read its size in their layout rules.
        backgroundImage.layout = new LayoutRule(r =>
                                                {
                                                    r.Position = Screen.Center;
                                                    r.Size = new Vector2(326, 226);
                                                });

        resumeButton = new UI.Button(Scene.Assets.GetAsset<UI.SlicedTexture>("panelSliced"))
                       {
                           Parent = backgroundImage
                       };
        resumeButton.layout = new LayoutRule(r =>
                                             {
                                                 r.LocalPosition = new Vector2(0, -64);
                                                 // Buttons sit at local Y offsets of -64, 0 and 64
                                                 // and take 85% of the panel width, 326 * 0.85 =
                                                 // 277.1, with height 50.
                                                 r.Size = new Vector2(r.Parent.Size.X * 0.85f, 50);
                                             });
        UI.Text resumeButtonText = new(Scene.Assets.GetAsset<SpriteFont>("MatchupPro"))
                                   {
                                       Parent = resumeButton
                                   };
        resumeButtonText.layout = new LayoutRule(r => { r.LocalPosition = Vector2.Zero; });
        resumeButtonText.text = "Resume";
        resumeButtonText.FontSize = 2;
        resumeButtonText.color = Palette.Creme;

        optionsButton = new UI.Button(Scene.Assets.GetAsset<UI.SlicedTexture>("panelSliced"))
                        {
                            Parent = backgroundImage
                        };
        optionsButton.layout = new LayoutRule(r =>
                                              {
                                                  r.LocalPosition = Vector2.Zero;
                                                  r.Size = new Vector2(r.Parent.Size.X * 0.85f, 50);
                                              });
        UI.Text optionsButtonText = new(Scene.Assets.GetAsset<SpriteFont>("MatchupPro"))
                                    {
                                        Parent = optionsButton
                                    };
        optionsButtonText.layout = new LayoutRule(r => { r.LocalPosition = Vector2.Zero; });
        optionsButtonText.text = "Options";
        optionsButtonText.FontSize = 2;
        optionsButtonText.color = Palette.Creme;

        quitButton = new UI.Button(Scene.Assets.GetAsset<UI.SlicedTexture>("panelSliced"))
                     {
                         Parent = backgroundImage
                     };
        quitButton.layout = new LayoutRule(r =>
                                           {
                                               r.LocalPosition = new Vector2(0, 64);
                                               r.Size = new Vector2(r.Parent.Size.X * 0.85f, 50);
                                           });
        UI.Text quitButtonText = new(Scene.Assets.GetAsset<SpriteFont>("MatchupPro"))
                                 {
                                     Parent = quitButton
                                 };
        quitButtonText.layout = new LayoutRule(r => { r.LocalPosition = Vector2.Zero; });
        quitButtonText.text = "Quit";
        quitButtonText.FontSize = 2;
        quitButtonText.color = Palette.Creme;

        resumeButton.Click += ResumeButton_Click;
        optionsButton.Click += OptionsButton_Click;
        quitButton.Click += QuitButton_Click;
    }

    private void QuitButton_Click(object sender, UI.ClickEventArgs e)
    {
        // SoundEffect.Play takes volume, pitch and pan; pitch and pan of 0 leave the sound
        // unchanged.
        Scene.Assets.GetAsset<SoundEffect>("click_01").Play(0.8f * AudioManager.EffectVolume, 0f, 0f);

        DialogWindow dialogWindow = new DialogWindow(Scene.Assets.GetAsset<UI.SlicedTexture>("panelSliced"),
                                                     Scene.Assets.GetAsset<SpriteFont>("MatchupPro"),
                                                     "Are you sure you want to quit to the main menu?",
                                                     "Yes",
                                                     "No",
                                                     Scene.Assets.GetAsset<UI.SlicedTexture>("panelSliced"),
                                                     out UI.Button okButton,
                                                     out UI.Button cancelButton);
        // Subscribing Hide to the dialog's Open event takes the pause menu off screen while the
        // dialog is shown.
        dialogWindow.Open += Hide;
        okButton.Click += (_, _) =>
                          {
                              Scene.Assets.GetAsset<SoundEffect>("click_01")
                                   .Play(0.8f * AudioManager.EffectVolume, 0f, 0f);
                              // Both dialog buttons are turned off before the fade starts, so the
                              // dialog is not answered again during it.
                              okButton.Interactable = false;
                              cancelButton.Interactable = false;

                              ScreenFade screenFade = new ScreenFade(GameSettings.SCREEN_FADE_DURATION);
                              screenFade.FadeInDone += () =>
                                                       {
                                                           // The current scene is unloaded before the main menu
                                                           // is loaded, and only once the screen is fully
                                                           // black; a fresh fade starting at full black then
                                                           // reveals the menu.
                                                           SceneManager.UnloadScene(SceneManager.ActiveScene);
                                                           SceneManager.LoadScene(new MainMenuScene());

                                                           ScreenFade fadeOut = new ScreenFade(GameSettings.SCREEN_FADE_DURATION);
                                                           fadeOut.FadeOut(true);
                                                       };
                              screenFade.FadeIn();
                          };
        cancelButton.Click += (_, _) =>
                              {
                                  Scene.Assets.GetAsset<SoundEffect>("click_01")
                                       .Play(0.8f * AudioManager.EffectVolume, 0f, 0f);
                                  // Show reactivates the menu, but open stays false until the next
                                  // Update.
                                  dialogWindow.Destroy();
                                  Show();
                              };
    }

    private void OptionsButton_Click(object sender, UI.ClickEventArgs e)
    {
        Scene.Assets.GetAsset<SoundEffect>("click_01").Play(0.8f * AudioManager.EffectVolume, 0f, 0f);
        OptionsMenu.Instance.Show();
        Hide();
    }

    private void ResumeButton_Click(object sender, UI.ClickEventArgs e)
    {
        Scene.Assets.GetAsset<SoundEffect>("click_01").Play(0.8f * AudioManager.EffectVolume, 0f, 0f);
        GameManager.Instance.Pause(false);
    }

    public override void Update()
    {
        // open is false on the first Update after Hide and becomes true at its end, so an Escape
        // press on that first frame is ignored; a later Escape unpauses and returns before
        // base.Update.
        if (Input.GetKeyDown(Keys.Escape) && open)
        {
            GameManager.Instance.Pause(false);
            return;
        }

        open = true;
        base.Update();
    }

    public void Show()
    {
        SetActive(true);
    }

    /// <summary>
    /// Clearing open restarts the one-frame Escape guard for the next time the menu is shown.
    /// </summary>
    public void Hide()
    {
        SetActive(false);
        open = false;
    }
}
