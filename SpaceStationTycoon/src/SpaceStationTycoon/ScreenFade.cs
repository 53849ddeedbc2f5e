/*
 * Full-screen overlay whose alpha follows Time, with 0 transparent and 1 black. FadeIn raises Time
 * by unscaled delta / duration each frame and raises FadeInDone at 1; FadeOut lowers it and raises
 * FadeOutDone at 0. Passing true resets Time to the starting end first. Unscaled delta keeps the
 * fade rate independent of any time scale.
 */
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;

namespace SpaceStationTycoon;

internal class ScreenFade : GameObject
{
    public delegate void FadeEventHandler();

    public event FadeEventHandler FadeInDone;
    public event FadeEventHandler FadeOutDone;

    private bool fadeIn, fadeOut;
    private readonly Image overlay;
    private readonly float duration;

    public float Time { get; private set; }

    public ScreenFade(float duration)
    {
        this.duration = duration;

        overlay = new Image(TextureGenerator.Pixel)
                  {
                      Size = new Vector2(Screen.Width, Screen.Height),
                      Pivot = new Vector2(0, 0),
                      Position = Vector2.Zero,
                      color = Color.Transparent,
                      preserveAspect = false
                  };
    }

    public void FadeIn(bool resetTime = false)
    {
        fadeIn = true;
        fadeOut = false;
        if (resetTime)
        {
            Time = 0f;
        }
    }

    public void FadeOut(bool resetTime = false)
    {
        fadeIn = false;
        fadeOut = true;
        if (resetTime)
        {
            Time = 1f;
        }
    }

    public override void Update()
    {
        if (fadeIn)
        {
            // With duration 0.5 s at 60 frames per second, Time rises about 0.033 per frame and
            // reaches 1 after 30 frames; it can end slightly above 1.
            Time += GameCore.Time.UnscaledDeltaTime / duration;
            if (Time >= 1f)
            {
                // The event fires before fadeIn is cleared and before the overlay color is set for
                // this frame.
                FadeInDone?.Invoke();
                fadeIn = false;
            }
            overlay.color = Color.Lerp(Color.Transparent, Color.Black, Time);
        }
        else if (fadeOut)
        {
            Time -= GameCore.Time.UnscaledDeltaTime / duration;
            if (Time <= 0f)
            {
                FadeOutDone?.Invoke();
                fadeOut = false;
            }
            overlay.color = Color.Lerp(Color.Transparent, Color.Black, Time);
        }

        base.Update();
    }
}
