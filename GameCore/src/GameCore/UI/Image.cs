/*
 * Draws a texture inside its rectangle in one of three modes and reports mouse hover. Simple
 * scales the whole texture and can crop it by fillAmount. Filled crops the source texture itself.
 * Sliced draws nine regions of a SlicedTexture, so corners keep their size while edges and center
 * stretch to Size. Update compares the mouse with GetRectangle on each call and raises MouseEnter
 * or MouseExit only when that changes. IsMouseOver lets Canvas.IsMouseOverUI count the image as UI
 * under the mouse.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore.UI
{
    public class Image : RectTransform, IMousePressed, IMouseEnter, IMouseExit
    {
        public enum Type { Simple, Sliced, Filled }
        /// <summary>
        /// Value 2 has no name; a FillDirection of 2 matches no case below, so Simple draws
        /// unscaled and Filled draws nothing.
        /// </summary>
        public enum FillDirection { LeftToRight, RightToLeft, TopToBottom = 3, BottomToTop }

        public Type type;
        public FillDirection fillDirection;

        Texture2D texture;
        /// <summary>
        /// Read only in Sliced mode, where its nine slices supply the source rectangles and border
        /// sizes.
        /// </summary>
        SlicedTexture slicedTexture;

        public Color color;
        /// <summary>
        /// preserveAspect affects only Simple mode; fillCenter affects only Sliced mode, where
        /// false skips the middle slice.
        /// </summary>
        public bool preserveAspect = true, fillCenter = true;
        /// <summary>
        /// fillAmount is not clamped and is used as a fraction of full size in Simple and Filled;
        /// pixelScale multiplies slice sizes in Sliced mode only.
        /// </summary>
        public float fillAmount = 1, pixelScale = 1;

        /// <summary>
        /// Remembers whether the mouse was inside on the previous Update, so the enter and exit
        /// events fire once per crossing.
        /// </summary>
        bool hasMouseEntered;

        public bool Interactable { get; set; } = true;

        public bool IsMouseOver => Interactable && GetRectangle().Contains(Input.MousePosition);
        public bool IsMousePressed => Interactable && IsMouseOver && Input.GetMouseButton(0);

        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseExit;

        /// <summary>
        /// A null texture is allowed; Size is then left unchanged and Draw does nothing.
        /// </summary>
        public Image(Texture2D texture)
        {
            this.texture = texture;
            color = Color.White;
            type = Type.Simple;
            fillDirection = FillDirection.LeftToRight;

            if (texture != null)
                Size = texture.GetSize();
        }
        /// <summary>
        /// The chained constructor first sizes the image from the slice texture; it then switches
        /// the mode to Sliced.
        /// </summary>
        public Image(SlicedTexture slicedTexture) : this(slicedTexture.Texture)
        {
            this.slicedTexture = slicedTexture;
            type = Type.Sliced;
        }

        /// <summary>
        /// Size is not recomputed, so the new texture is drawn into the existing rectangle.
        /// </summary>
        public void SetTexture(Texture2D texture)
        {
            type = Type.Simple;
            this.texture = texture;
        }
        public void SetTexture(SlicedTexture slicedTexture)
        {
            type = Type.Sliced;
            texture = slicedTexture.Texture;
            this.slicedTexture = slicedTexture;
        }

        /// <summary>
        /// When Interactable is false neither branch runs and hasMouseEntered keeps its value, so
        /// an exit is only raised after interaction is turned back on.
        /// </summary>
        public override void Update()
        {
            if (Interactable && GetRectangle().Contains(Input.MousePosition) && !hasMouseEntered)
            {
                hasMouseEntered = true;
                MouseEnter?.Invoke();
            }
            else if (Interactable && !GetRectangle().Contains(Input.MousePosition) && hasMouseEntered)
            {
                hasMouseEntered = false;
                MouseExit?.Invoke();
            }
            base.Update();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            if (texture == null)
                return;

            // Size.X 200, Size.Y 50 and a 100x100 texture give ratios 2 and 0.5 and a scale of 0.5
            // through Mathf.Min, the factor that fits the texture in both directions.
            var canvasPosition = GetRectanglePosition();
            var scale = Mathf.Min(Size.X / texture.Width, Size.Y / texture.Height);
            switch (type)
            {
                case Type.Simple:
                    // With preserveAspect the 100x100 texture from the example above draws at
                    // 50x50; without it, it stretches to 200x50.
                    var textureWidth = preserveAspect ? texture.Width * scale : Size.X;
                    var textureHeight = preserveAspect ? texture.Height * scale : Size.Y;
                    float offsetX = 0, offsetY = 0;
                    switch (fillDirection)
                    {
                        case FillDirection.LeftToRight:
                            textureWidth *= fillAmount;
                            break;
                        case FillDirection.RightToLeft:
                            // The offset is taken before the width shrinks: width 200 and
                            // fillAmount 0.25 give an offset of 150 and a width of 50, keeping the
                            // strip on the right.
                            offsetX = (1 - fillAmount) * textureWidth;
                            textureWidth *= fillAmount;
                            break;
                        case FillDirection.TopToBottom:
                            textureHeight *= fillAmount;
                            break;
                        case FillDirection.BottomToTop:
                            // This mirrors RightToLeft vertically and keeps the visible part at
                            // the bottom.
                            offsetY = (1 - fillAmount) * textureHeight;
                            textureHeight *= fillAmount;
                            break;
                    }
                    // The pivot adds to the destination corner and also sets the origin, scaled to
                    // the cropped size, and Rotation turns the sprite about that origin.
                    spriteBatch.Draw(
                        texture,
                        new Rectangle(
                            (int)(canvasPosition.X + offsetX + Pivot.X * textureWidth * scale),
                            (int)(canvasPosition.Y + offsetY + Pivot.Y * textureHeight * scale),
                            (int)textureWidth,
                            (int)textureHeight),
                        null,
                        color,
                        Rotation,
                        Pivot * new Vector2(textureWidth, textureHeight),
                        SpriteEffects.None,
                        0);
                    break;

                case Type.Filled:
                    // Half Pixel Correct
                    var newFillWidth = (int)(fillAmount < 0.5f ? Mathf.Floor(texture.Width * fillAmount) : Mathf.Ceil(texture.Width * fillAmount));
                    var newFillHeight = (int)(fillAmount < 0.5f ? Mathf.Floor(texture.Height * fillAmount) : Mathf.Ceil(texture.Height * fillAmount));

                    switch (fillDirection)
                    {
                        case FillDirection.LeftToRight:
                            // The source keeps the left newFillWidth columns, and the destination
                            // width is that count times scale.
                            spriteBatch.Draw(
                                 texture,
                                 new Rectangle(
                                     (int)canvasPosition.X,
                                     (int)canvasPosition.Y,
                                     (int)(newFillWidth * scale),
                                     (int)(texture.Height * scale)),
                                 new Rectangle(0, 0, newFillWidth, texture.Height),
                                 color,
                                 Rotation,
                                 Vector2.Zero,
                                 SpriteEffects.None,
                                 0);
                            break;

                        case FillDirection.RightToLeft:
                            // The right edge stays where the full scaled texture would end, and
                            // the source takes the rightmost newFillWidth columns.
                            spriteBatch.Draw(
                                 texture,
                                 new Rectangle(
                                     (int)canvasPosition.X + (int)(texture.Width * scale) - (int)(newFillWidth * scale),
                                     (int)canvasPosition.Y,
                                     (int)(newFillWidth * scale),
                                     (int)(texture.Height * scale)),
                                 new Rectangle(texture.Width - newFillWidth, 0, newFillWidth, texture.Height),
                                 color,
                                 Rotation,
                                 Vector2.Zero,
                                 SpriteEffects.None,
                                 0);
                            break;

                        case FillDirection.TopToBottom:
                            spriteBatch.Draw(
                                 texture,
                                 new Rectangle(
                                     (int)canvasPosition.X,
                                     (int)canvasPosition.Y,
                                     (int)(texture.Width * scale),
                                     (int)(newFillHeight * scale)),
                                 new Rectangle(0, 0, texture.Width, newFillHeight),
                                 color,
                                 Rotation,
                                 Vector2.Zero,
                                 SpriteEffects.None,
                                 0);
                            break;

                        case FillDirection.BottomToTop:
                            // The bottom edge stays fixed, and the source takes the bottom
                            // newFillHeight rows.
                            spriteBatch.Draw(
                                 texture,
                                 new Rectangle(
                                     (int)canvasPosition.X,
                                     (int)canvasPosition.Y + (int)(texture.Height * scale) - (int)(newFillHeight * scale),
                                     (int)(texture.Width * scale),
                                     (int)(newFillHeight * scale)),
                                 new Rectangle(0, texture.Height - newFillHeight, texture.Width, newFillHeight),
                                 color,
                                 Rotation,
                                 Vector2.Zero,
                                 SpriteEffects.None,
                                 0);
                            break;
                    }
                    break;

                // Requires slicedTexture, which only the SlicedTexture constructor and SetTexture
                // overload assign. Slices form a 3x3 grid: 0 to 2 top row, 3 to 5 middle, 6 to 8
                // bottom. Corners are drawn at slice size times pixelScale, and edges stretch over
                // what is left of Size. For example, Size.X 100, corner widths 8 and pixelScale 2
                // give a top edge starting 16 in and 68 wide.
                case Type.Sliced:
                    // Draw Corners
                    // Top Left
                    spriteBatch.Draw(
                        texture,
                        new Rectangle(
                           (int)canvasPosition.X,
                           (int)(canvasPosition.Y + slicedTexture.Slices[0].min.Y),
                           (int)(slicedTexture.Slices[0].width * pixelScale),
                           (int)(slicedTexture.Slices[0].height * pixelScale)),
                        slicedTexture.Slices[0].sourceRectangle,
                        color,
                        Rotation,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);

                    // Top Right
                    spriteBatch.Draw(
                        texture,
                        new Rectangle(
                            (int)(canvasPosition.X + Size.X - slicedTexture.Slices[2].width * pixelScale),
                            (int)(canvasPosition.Y + slicedTexture.Slices[2].min.Y),
                            (int)(slicedTexture.Slices[2].width * pixelScale),
                            (int)(slicedTexture.Slices[2].height * pixelScale)),
                        slicedTexture.Slices[2].sourceRectangle,
                        color,
                        Rotation,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);

                    // Bottom Right
                    spriteBatch.Draw(
                        texture,
                        new Rectangle(
                            (int)(canvasPosition.X + Size.X - slicedTexture.Slices[8].width * pixelScale),
                            (int)(canvasPosition.Y + Size.Y - slicedTexture.Slices[8].height * pixelScale),
                            (int)(slicedTexture.Slices[8].width * pixelScale),
                            (int)(slicedTexture.Slices[8].height * pixelScale)),
                        slicedTexture.Slices[8].sourceRectangle,
                        color,
                        Rotation,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);

                    // Bottom Left
                    spriteBatch.Draw(
                        texture,
                        new Rectangle(
                            (int)canvasPosition.X,
                            (int)(canvasPosition.Y + Size.Y - slicedTexture.Slices[6].height * pixelScale),
                            (int)(slicedTexture.Slices[6].width * pixelScale),
                            (int)(slicedTexture.Slices[6].height * pixelScale)),
                        slicedTexture.Slices[6].sourceRectangle,
                        color,
                        Rotation,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);

                    // Draw Edges
                    // Top
                    spriteBatch.Draw(
                        texture,
                        new Rectangle(
                            (int)(canvasPosition.X + slicedTexture.Slices[0].width * pixelScale),
                            (int)canvasPosition.Y,
                            (int)(Size.X - slicedTexture.Slices[0].width * pixelScale - slicedTexture.Slices[2].width * pixelScale),
                            (int)(slicedTexture.Slices[1].height * pixelScale)),
                        slicedTexture.Slices[1].sourceRectangle,
                        color,
                        Rotation,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);

                    // Bottom
                    spriteBatch.Draw(
                        texture,
                        new Rectangle(
                            (int)(canvasPosition.X + slicedTexture.Slices[6].width * pixelScale),
                            (int)(canvasPosition.Y + Size.Y - slicedTexture.Slices[7].height * pixelScale),
                            (int)(Size.X - slicedTexture.Slices[6].width * pixelScale - slicedTexture.Slices[8].width * pixelScale),
                            (int)(slicedTexture.Slices[7].height * pixelScale)),
                        slicedTexture.Slices[7].sourceRectangle,
                        color,
                        Rotation,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);

                    // Left
                    spriteBatch.Draw(
                        texture,
                        new Rectangle(
                            (int)canvasPosition.X,
                            (int)(canvasPosition.Y + slicedTexture.Slices[0].height * pixelScale),
                            (int)(slicedTexture.Slices[3].width * pixelScale),
                            (int)(Size.Y - slicedTexture.Slices[0].height * pixelScale - slicedTexture.Slices[6].height * pixelScale)),
                        slicedTexture.Slices[3].sourceRectangle,
                        color,
                        Rotation,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);

                    // Right
                    spriteBatch.Draw(
                        texture,
                        new Rectangle(
                            (int)(canvasPosition.X + Size.X - slicedTexture.Slices[5].width * pixelScale),
                            (int)(canvasPosition.Y + slicedTexture.Slices[2].height * pixelScale),
                            (int)(slicedTexture.Slices[5].width * pixelScale),
                            (int)(Size.Y - slicedTexture.Slices[2].height * pixelScale - slicedTexture.Slices[8].height * pixelScale)),
                        slicedTexture.Slices[5].sourceRectangle,
                        color,
                        Rotation,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);

                    // Draw Fill
                    if (fillCenter)
                    {
                        // The center runs from the inner edges of the top-left corner to those of
                        // the bottom-right corner and uses the middle slice 4.
                        spriteBatch.Draw(
                            texture,
                            new Rectangle(
                                (int)(canvasPosition.X + slicedTexture.Slices[0].width * pixelScale),
                                (int)(canvasPosition.Y + slicedTexture.Slices[0].height * pixelScale),
                                (int)(Size.X - slicedTexture.Slices[0].width * pixelScale - slicedTexture.Slices[8].width * pixelScale),
                                (int)(Size.Y - slicedTexture.Slices[0].height * pixelScale - slicedTexture.Slices[8].height * pixelScale)),
                            slicedTexture.Slices[4].sourceRectangle,
                            color,
                            Rotation,
                            Vector2.Zero,
                            SpriteEffects.None,
                            0);
                    }
                    break;
            }
        }
    }
}
