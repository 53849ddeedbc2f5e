/*
 * Named colors shared by UI text, menus and particle effects, each a get-only static property
 * initialized once, so every access returns the same value; Color is a struct, so callers get a
 * copy they can change without touching the palette.
 */
using Microsoft.Xna.Framework;

namespace SpaceStationTycoon;

internal static class Palette
{
    /// <summary>
    /// These entries use the byte constructor, with channels from 0 to 255 and alpha left at 255.
    /// </summary>
    public static Color Creme { get; } = new Color(210, 179, 131);

    public static Color White { get; } = new Color(241, 240, 238);

    public static Color BrightRed { get; } = new Color(255, 77, 77);
    public static Color DarkRed { get; } = new Color(159, 30, 49);
    public static Color Yellow { get; } = new Color(255, 196, 56);
    public static Color Orange { get; } = new Color(240, 108, 0);
    public static Color LightBrown { get; } = new Color(241, 194, 132);
    public static Color Brown { get; } = new Color(201, 126, 79);
    public static Color DarkBrown { get; } = new Color(151, 63, 63);
    public static Color EvenDarkerRed { get; } = new Color(87, 20, 46);
    public static Color LightGreen { get; } = new Color(114, 203, 37);
    public static Color DarkGreen { get; } = new Color(35, 133, 49);
    public static Color Marine { get; } = new Color(10, 75, 77);
    public static Color Cyan { get; } = new Color(48, 197, 173);
    public static Color DarkCyan { get; } = new Color(47, 126, 131);
    public static Color LightBlue { get; } = new Color(105, 222, 255);
    public static Color Blue { get; } = new Color(51, 165, 255);
    public static Color DarkBlue { get; } = new Color(50, 89, 226);
    public static Color EvenDarkerBlue { get; } = new Color(40, 35, 123);
    public static Color LightPurple { get; } = new Color(201, 92, 209);
    public static Color DarkPurple { get; } = new Color(108, 52, 157);
    public static Color Skin { get; } = new Color(255, 170, 188);
    public static Color Pink { get; } = new Color(229, 93, 172);
    public static Color Black { get; } = new Color(23, 25, 27);
    public static Color LightGray { get; } = new Color(150, 165, 171);
    public static Color Gray { get; } = new Color(88, 108, 121);
    public static Color DarkGray { get; } = new Color(42, 55, 71);
    public static Color LightPaleBrown { get; } = new Color(185, 165, 136);
    public static Color PaleBrown { get; } = new Color(126, 99, 82);
    public static Color DarkPaleBrown { get; } = new Color(65, 47, 47);
    /// <summary>
    /// Unlike the others this uses the float constructor, whose channels run from 0 to 1, so 0.35f
    /// per channel is about 89 of 255.
    /// </summary>
    public static Color GrayedOut { get; } = new Color(0.35f, 0.35f, 0.35f);
}
