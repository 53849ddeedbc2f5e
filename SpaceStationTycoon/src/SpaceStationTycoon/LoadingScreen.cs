/*
 * Shows a loading message and a random tip while another scene loads, then hands control to that
 * scene. After one second of unscaled time, Update subscribes to the target's Loaded event, sets
 * its allowSceneLoad to false and passes it to SceneManager.LoadScene; the Loaded handler swaps
 * the message and sets done. Once done is set, a fade to black starts after six seconds or on any
 * key. Its FadeInDone handler unloads this scene, sets allowSceneLoad back to true and fades out
 * from black.
 */
using GameCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UI = GameCore.UI;

namespace SpaceStationTycoon;

internal class LoadingScreen : Scene
{
    private Camera camera;
    private UI.Text loadingText;
    private UI.Text tipText;

    private const float LOAD_DELAY = 6;
    private float delayTime;

    private readonly Scene sceneToLoad;

    private readonly string[] tips =
    {
        "You can enter the build mode by pressing the key of the desired building.",
        "You can enter the destroy mode by pressing Q.",
        "Destroying buildings returns 50% of the building cost.",
        "Buildings need to be connected to the main station to operate.",
        "Build enough defenses to withstand all enemies in the final phase."
    };

    private bool done, isLoading;

    private ScreenFade screenFade;

    public LoadingScreen(Scene sceneToLoad)
    {
        this.sceneToLoad = sceneToLoad;
    }

    /// <summary>
    /// Registers the font and the sliced panel under string keys that Initialize and other UI code
    /// look up with GetAsset.
    /// </summary>
    public override void LoadContent()
    {
        Assets.Load<SpriteFont>("MatchupPro", "fonts/MatchupPro");
        Texture2D panel = Assets.Load<Texture2D>("panel", "sprites/interface/panel");
        Assets.Add("panelSliced",
                   new UI.SlicedTexture(panel,
                                     new Vector2(4, 4),
                                     new Vector2(12, 12)));
    }

    public override void Initialize()
    {
        camera = new Camera(Screen.Viewport, true);

        canvas = new UI.Canvas();

        loadingText = new UI.Text(Assets.GetAsset<SpriteFont>("MatchupPro"))
                      {
                          Parent = this.canvas
                      };
        loadingText.layout = new UI.RectTransform.LayoutRule(r =>
                                            {
                                                r.Position = Screen.Center;
                                            });
        loadingText.text = "Loading ...";
        loadingText.color = Palette.Creme;
        loadingText.FontSize = 2;

        tipText = new UI.Text(Assets.GetAsset<SpriteFont>("MatchupPro"))
                  {
                      Parent = this.canvas
                  };
        tipText.layout = new UI.RectTransform.LayoutRule(r =>
                                        {
                                            r.Position = Screen.Center + new Vector2(0, 64);
                                        });
        tipText.text = "Tip: " + tips[Random.Range(0, tips.Length)];
        tipText.color = Palette.Gray;
        tipText.FontSize = 2;

        // A fade-out with reset time starts fully black and clears, so the loading screen appears
        // out of black.
        ScreenFade introScreenFade = new ScreenFade(GameSettings.SCREEN_FADE_DURATION);
        introScreenFade.FadeOut(true);

        screenFade = new ScreenFade(GameSettings.SCREEN_FADE_DURATION);
        screenFade.FadeInDone += ScreenFade_FadeInDone;
    }

    private void ScreenFade_FadeInDone()
    {
        SceneManager.UnloadScene(this);
        sceneToLoad.allowSceneLoad = true;

        ScreenFade fadeOut = new ScreenFade(GameSettings.SCREEN_FADE_DURATION);
        fadeOut.FadeOut(true);
    }

    public override void Update()
    {
        canvas.UpdateLayout(null);

        delayTime += Time.UnscaledDeltaTime;

        // isLoading makes this branch run once, so the Loaded handler is subscribed and LoadScene
        // is called only on the first frame past one second.
        if (delayTime > 1f && !isLoading)
        {
            isLoading = true;
            sceneToLoad.Loaded += (_, _) =>
                                  {
                                      loadingText.text = "Press any key to continue";
                                      done = true;
                                  };
            sceneToLoad.allowSceneLoad = false;
            SceneManager.LoadScene(sceneToLoad, true);
        }

        // && binds tighter than ||, so this reads (six seconds passed and done) or (done and a key
        // pressed): with loading finished at 2 s, a key press at 3 s continues at once, otherwise
        // the fade starts at 6 s.
        if (delayTime >= LOAD_DELAY && done || (done && Input.GetAnyKey()))
        {
            // Clearing done keeps FadeIn from being requested again on later frames while the fade
            // runs.
            done = false;
            screenFade.FadeIn();
        }

        base.Update();
    }
}
