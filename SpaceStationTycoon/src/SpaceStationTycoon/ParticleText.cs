/*
 * Floating label pinned to a world point: each frame it is placed at the point's viewport
 * position, raised by time * moveSpeed pixels, faded to transparent over one second and destroyed
 * after 1.5 s.
 */
using GameCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UI = GameCore.UI;

namespace SpaceStationTycoon;

/// <summary>
///   UI-Element für aufsteigenden/verblassenden Text
/// </summary>
internal class ParticleText : UI.Text
{
    private readonly Vector2 target;
    public Vector2 targetOffset;
    private Color startColor;
    private Color endColor;
    private float time;

    private readonly float moveSpeed = 25f;

    public ParticleText(SpriteFont font, Vector2 target) : base(font)
    {
        this.layer = (int)Scene.Layer.SubUI;
        this.target = target;
    }

    public ParticleText(SpriteFont font, float fontSize, Color color, Vector2 target) :
        base(font, fontSize, color)
    {
        this.target = target;
    }

    public override void Awake()
    {
        this.Destroy(1.5f);
        startColor = color;
        endColor = new Color(startColor.R, startColor.G, startColor.B, (byte)0);
        base.Awake();
    }

    public override void Update()
    {
        // Offsets are multiplied by zoom clamped to 0..1, so they shrink when zoomed out but never
        // grow past their unscaled size.
        Position = Camera.WorldToViewportPoint(target) +
                   (targetOffset - Vector2.UnitY * time * moveSpeed) * Mathf.Clamp01(Camera.main.Zoom);
        // Font size maps the camera's zoom range linearly onto 0..2.
        FontSize = Mathf.Map(Camera.main.Zoom, Camera.MIN_ZOOM, Camera.MAX_ZOOM, 0, 2);
        color = Color.Lerp(startColor, endColor, time);
        time += Time.DeltaTime;
        base.Update();
    }
}
