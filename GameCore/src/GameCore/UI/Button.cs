/*
 * Button is a clickable image that picks its tint each frame from the mouse state and raises Click
 * on release. A click needs both the press and the release to happen while the cursor is over the
 * button; moving off it in between cancels the click. Every tint is scaled by Alpha.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace GameCore.UI
{
    public class Button : Image, IClickable
    {
        public event EventHandler<ClickEventArgs> Click;

        public Color normalColor = Color.White;
        public Color pressedColor = Color.Gray;
        public Color hoverColor = Color.LightGray;

        public Button(Texture2D texture) : base(texture)
        {

        }

        public Button(SlicedTexture texture) : base(texture)
        {

        }

        float alpha = 1;
        public float Alpha
        {
            get { return alpha; }
            // Clamped to the range 0 to 1.
            set { alpha = Mathf.Clamp01(value); }
        }

        public bool Clicked { get; private set; }

        protected virtual void OnClick() { }

        protected virtual void OnMouseDown() { }

        public override void Update()
        {
            // The pressed tint shows while the button is held after a press on it, and at all
            // times when Interactable is false, in which case no click logic runs.
            if (Input.GetMouseButton(0) && Clicked || !Interactable)
            {
                color = pressedColor * alpha;
            }
            else if (IsMouseOver)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Clicked = true;

                    // The subclass hook runs on the press frame; Click itself waits for the
                    // release.
                    OnMouseDown();
                }
                else if (Input.GetMouseButtonUp(0) && Clicked)
                {
                    ClickEventArgs click = new ClickEventArgs(Input.MousePosition);

                    // The subclass hook runs before external Click handlers.
                    OnClick();
                    Click?.Invoke(this, click);

                    Clicked = false;
                }

                color = hoverColor * alpha;
            }
            else
            {
                // Leaving the button cancels any pending press, so releasing elsewhere never
                // clicks.
                Clicked = false;
                // Color times a float scales all four channels, so an Alpha of 0.5 halves both the
                // colour and its opacity.
                color = normalColor * alpha;
            }

            base.Update();
        }

        public override void OnDrawGizmos()
        {
            // Switches the shared gizmo matrix to identity, and it stays that way for later gizmos
            // until UseWorldMatrix is called.
            Gizmos.UseScreenMatrix();
            Gizmos.DrawCross(Position, 20, IsMouseOver ? Color.Green : Color.Red);

            base.OnDrawGizmos();
        }
    }
}
