/*
 * Draws a string inside its rectangle. The string is measured at FontSize scale and aligned
 * against Size by Alignment, then moved by a free offset. The draw ignores the element's Rotation
 * and uses layer depth 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace GameCore.UI
{
    public class Text : RectTransform
    {
        public string text;
        public SpriteFont Font { get; set; }
        public float FontSize { get; set; }
        public Alignment Alignment { get; set; }
        public Color color;
        public Vector2 offset;

        public Text(SpriteFont font)
        {
            text = string.Empty;
            Font = font;
            color = Color.White;
            FontSize = 1;
            Alignment = Alignment.Center;
            offset = Vector2.Zero;
        }

        public Text(SpriteFont font, float fontSize, Color color) : this(font)
        {
            FontSize = fontSize;
            this.color = color;
        }

        Vector2 GetTextOffset()
        {
            // MeasureString gives the unscaled size, so multiplying by FontSize matches the scale
            // passed to DrawString.
            var stringSize = Font.MeasureString(text) * FontSize;
            switch (Alignment)
            {
                // Left alone means vertically centered at the left, and Top or Bottom alone are
                // centered horizontally. Any other flag mix, such as Left|Right, throws.
                case Alignment.Left | Alignment.Top:
                    return Vector2.Zero;
                case Alignment.Left:
                    return new Vector2(0, Size.Y / 2 - stringSize.Y / 2);
                case Alignment.Left | Alignment.Bottom:
                    return new Vector2(0, Size.Y - stringSize.Y);
                case Alignment.Center:
                    // Size 200x40 and a 80x20 string give (60, 10), centering the text.
                    return new Vector2(-stringSize.X / 2 + Size.X / 2, -stringSize.Y / 2 + Size.Y / 2);
                case Alignment.Right | Alignment.Top:
                    return new Vector2(Size.X - stringSize.X, 0);
                case Alignment.Right:
                    return new Vector2(Size.X - stringSize.X, Size.Y / 2 - stringSize.Y / 2);
                case Alignment.Right | Alignment.Bottom:
                    return new Vector2(Size.X - stringSize.X, Size.Y - stringSize.Y);
                case Alignment.Top:
                    return new Vector2(-stringSize.X / 2 + Size.X / 2, 0);
                case Alignment.Bottom:
                    return new Vector2(-stringSize.X / 2 + Size.X / 2, Size.Y - stringSize.Y);
                default:
                    throw new ArgumentException($"{Alignment} is not a valid text alignment!", nameof(Alignment));
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            var canvasPosition = GetRectanglePosition();
            spriteBatch.DrawString(
                Font,
                text,
                canvasPosition + GetTextOffset() + offset,
                color,
                0,
                Vector2.Zero,
                new Vector2(FontSize, FontSize),
                SpriteEffects.None,
                1);
        }
    }
}
