/*
 * Button that shows a child checkmark Image while checked. The checkmark is visible only when
 * IsChecked is true, and each click flips that state.
 */
using GameCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore.UI
{
    public class ToggleButton : Button
    {
        readonly Image checkmark;
        bool isChecked;
        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                checkmark.SetActive(value);
            }
        }

        public ToggleButton(SlicedTexture texture, Texture2D checkmarkTexture, Vector2? checkmarkSize = null) : base(texture)
        {
            pressedColor = Color.LightGray;
            // The checkmark takes the given size, or the texture's own size if none is given, and
            // is hidden until checked.
            checkmark = new Image(checkmarkTexture)
            {
                Parent = this,
                Size = checkmarkSize ?? checkmarkTexture.GetSize()
            };
            checkmark.SetActive(false);
        }

        /// <summary>
        /// The state flips before base.OnClick, so anything it triggers sees the new value.
        /// </summary>
        protected override void OnClick()
        {
            IsChecked = !IsChecked;
            checkmark.SetActive(IsChecked);
            base.OnClick();
        }
    }
}
