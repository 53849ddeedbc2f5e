/*
 * A clickable menu button that shows a small icon above a caption and plays a click sound when
 * pressed. The constructor only stores the icon texture, font and caption. The child Image and
 * Text are built later, in Awake, so the Text property reads and writes the caption of a child
 * that exists only once Awake has run.
 */
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceStationTycoon
{
    class BuildMenuButton : Button
    {
        Image image;
        Text text;
        readonly Texture2D imageTexture;
        readonly SpriteFont font;
        readonly string content;
        readonly SoundEffect clickSound;

        public string Text
        {
            // Before Awake runs, the text field is still null, so using this property then throws.
            get => text.text;

            set => text.text = value;
        }

        public BuildMenuButton(SlicedTexture buttonTexture, Texture2D imageTexture, SpriteFont font, string content) : base(buttonTexture)
        {
            this.imageTexture = imageTexture;
            this.font = font;
            this.content = content;
            this.clickSound = Scene.Assets.GetAsset<SoundEffect>("click_01");
        }

        protected override void OnMouseDown()
        {
            // Plays at 80% of the global effect volume, with pitch and pan left at 0.
            clickSound.Play(AudioManager.EffectVolume * 0.8f, 0f, 0f);

            base.OnMouseDown();
        }

        public override void Awake()
        {
            image = new Image(imageTexture)
            {
                layout = (RectTransform r) =>
                {
                    // Shifts the icon vertically by a fifth of the button's height; a 40-unit tall
                    // button moves it by -8.
                    r.LocalPosition = new Vector2(0f, -r.Parent.Size.Y / 5f);
                },
                Parent = this,
                Size = new Vector2(16f, 16f)
            };

            text = new Text(font)
            {
                layout = (RectTransform r) =>
                {
                    // Places the caption half the button's height down, with its bottom edge
                    // centred on that point.
                    r.LocalPosition = new Vector2(0f, r.Parent.Size.Y / 2f);
                },
                Parent = this,
                color = Palette.Creme,
                text = content,
                Alignment = Alignment.BottomCenter,
                FontSize = 2f,
            };

            base.Awake();
        }
    }
}
