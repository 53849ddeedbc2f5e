/*
 * A horizontal slider that is an Image bar owning a child handle Image. Each Update reads the
 * mouse, sets Value while dragging and places the handle. Value is kept in 0..1 and raises
 * ValueChanged only when the stored value changes.
 */
using Microsoft.Xna.Framework;
using System;

namespace GameCore.UI
{
    public class Slider : Image
    {
        public event EventHandler<SliderValueChangedEventArgs> ValueChanged;

        readonly Image handle;
        bool dragging;

        float value;
        public float Value
        {
            get => value;
            set
            {
                float oldValue = this.value;
                // Clamp before comparing, so repeated out-of-range drags past the end raise no
                // further events.
                this.value = Mathf.Clamp01(value);

                if (this.value != oldValue)
                {
                    ValueChanged?.Invoke(this, new SliderValueChangedEventArgs(oldValue, this.value));
                }
            }
        }

        public Slider(SlicedTexture barTexture, SlicedTexture handleTexture, Vector2 handleSize) : base(barTexture)
        {
            handle = new Image(handleTexture)
            {
                Parent = this,
                Size = handleSize
            };
        }

        public override void Update()
        {
            if (Input.GetMouseButtonDown(0) && (IsMouseOver || handle.IsMouseOver))
            {
                dragging = true;
            }
            else if (!Input.GetMouseButton(0))
            {
                dragging = false;
            }

            if (dragging)
            {
                // Horizontal pointer offset over bar width, e.g. bar at X 100 and 200 wide with
                // the pointer at 150 gives 0.25. The setter clamps the result for a pointer beyond
                // either end.
                Value = (Input.MousePosition.X - GetRectanglePosition().X) / Size.X;
            }

            // The handle follows Value even when not dragging, so setting Value from code also
            // moves it.
            handle.Position = GetRectanglePosition() + new Vector2(Value * Size.X, Size.Y / 2);

            base.Update();
        }
    }
}
