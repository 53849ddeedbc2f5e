/*
 * A message panel with OK and cancel buttons. The Button objects are handed back through out
 * parameters so the caller can attach click handlers. The background is parented to the scene
 * canvas rather than to this object, so Destroy removes it explicitly with the same delay. The
 * Open event fires from Awake, so handlers attached before Awake runs are the ones that get
 * called.
 */
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceStationTycoon
{
    class DialogWindow : RectTransform
    {
        readonly Image background;
        readonly Text dialogText;
        readonly Text okButtonText, cancelButtonText;

        public event OpenEventHandler Open;

        public DialogWindow(SlicedTexture backgroundTexture, SpriteFont font, string text, string okText, string cancelText, SlicedTexture buttonTexture, out Button okButton, out Button cancelButton)
        {
            // Both buttons take the width of the longer label so they match. Labels 40 and 56 wide
            // give 56 × 2 + 16 = 128 for each button.
            float buttonWidth = Mathf.Max(font.MeasureString(okText).X, font.MeasureString(cancelText).X);

            background = new Image(backgroundTexture)
            {
                layout = (RectTransform r) =>
                    {
                        // Sets the absolute Position on every layout pass, keeping the panel on
                        // Screen.Center even if the screen size changes.
                        r.Position = Screen.Center;
                    },
                Parent = Scene.canvas,
                Size = new Vector2(font.MeasureString(text).X * 2f + 32f, 120f),
            };

            dialogText = new Text(font)
            {
                layout = (RectTransform r) =>
                    {
                        r.LocalPosition = new Vector2(0, -32);
                    },
                Parent = background,
                text = text,
                color = Palette.Creme,
                FontSize = 2f
            };

            okButton = new Button(buttonTexture)
            {
                layout = (RectTransform r) =>
                    {
                        // The two buttons sit symmetrically, 80 units either side of the panel
                        // centre and 24 units off it vertically.
                        r.LocalPosition = new Vector2(-80, 24);
                    },
                Parent = background,
                Size = new Vector2(buttonWidth * 2f + 16f, 32f)
            };

            okButtonText = new Text(font)
            {
                Parent = okButton,
                text = okText,
                color = Palette.Creme,
                FontSize = 2f,
            };

            cancelButton = new Button(buttonTexture)
            {
                layout = (RectTransform r) =>
                    {
                        r.LocalPosition = new Vector2(80, 24);
                    },
                Parent = background,
                Size = new Vector2(buttonWidth * 2f + 16f, 32f),
            };

            cancelButtonText = new Text(font)
            {
                Parent = cancelButton,
                text = cancelText,
                color = Palette.Creme,
                FontSize = 2f,
            };
        }

        public override void Awake()
        {
            Open?.Invoke();

            base.Awake();
        }

        public override void Destroy(float delay = 0)
        {
            // Needed because the background is not a child of this object; without it the panel
            // would stay on the canvas.
            background.Destroy(delay);

            base.Destroy(delay);
        }

        public delegate void OpenEventHandler();
    }
}
