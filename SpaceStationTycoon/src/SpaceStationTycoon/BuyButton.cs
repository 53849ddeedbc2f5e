/*
 * A shop button for one building type. It shows a rotating preview of the building's model, its
 * name, description, cost and a keyboard shortcut, and plays a click sound when pressed. All
 * children are created in the constructor and nested: name and cost hang from the preview sprite,
 * and the description hangs from the name, so each layout is relative to that parent. Each Update
 * compares the player's resources with the building's cost to colour the cost label and switch the
 * button on or off.
 */
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceStationTycoon
{
    class BuyButton : Button
    {
        readonly DisplaySprite displaySprite;
        readonly Text nameLabel, descriptionLabel, costLabel, shortcutLabel;
        readonly BuildingInfo buildingInfo;
        readonly SoundEffect clickSound;

        public BuyButton(SlicedTexture texture, SpriteFont normalFont, SpriteFont tinyFont, BuildingInfo buildingInfo, string shortcut, float displaySpriteScale = 1f) : base(texture)
        {
            this.buildingInfo = buildingInfo;

            // Puts the preview 48 units in from the left and offsets it by minus half the button's
            // height; rotationSpeed keeps it spinning.
            displaySprite = new DisplaySprite(buildingInfo.modelTexture)
            {
                layout = (RectTransform r) =>
                    {
                        r.LocalPosition = new Vector2(48f, -r.Parent.Size.Y / 2f);
                    },
                Parent = this,
                DrawScale = displaySpriteScale,
                rotationSpeed = 1f
            };

            // Parented to the preview sprite, so the 48/-16 offset is measured from the preview,
            // not from the button.
            nameLabel = new Text(normalFont)
            {
                layout = (RectTransform r) =>
                    {
                        r.LocalPosition = new Vector2(48f, -16f);
                    },
                Parent = displaySprite,
                Pivot = new Vector2(0f, 0.5f),
                text = buildingInfo.name,
                color = Palette.Creme,
                Alignment = Alignment.CenterLeft,
                FontSize = 2f
            };

            // Has no layout delegate and follows the name label, shifted 8 units along negative Y
            // by offset.
            descriptionLabel = new Text(normalFont)
            {
                Parent = nameLabel,
                Pivot = Vector2.Zero,
                text = buildingInfo.description,
                Alignment = Alignment.TopLeft,
                color = Color.DarkGray,
                offset = new Vector2(0, -8),
                FontSize = 2f,
            };

            // Also relative to the preview, sitting 16 units on the opposite side from the name
            // label's -16.
            costLabel = new Text(normalFont)
            {
                layout = (RectTransform r) =>
                {
                    r.LocalPosition = new Vector2(48f, 16f);
                },
                Parent = displaySprite,
                Pivot = Vector2.Zero,
                text = string.Format("Cost: {0}", buildingInfo.cost),
                Alignment = Alignment.TopLeft,
                color = Palette.LightGreen,
                FontSize = 2f
            };

            // Uses a fixed LocalPosition and no layout delegate, so it stays 3 units in from the
            // button's origin whatever the button's size.
            shortcutLabel = new Text(tinyFont)
            {
                Parent = this,
                Pivot = new Vector2(0f, 1f),
                Alignment = Alignment.CenterLeft,
                LocalPosition = new Vector2(3f, 0f),
                text = shortcut,
                color = Color.DimGray,
                FontSize = 2f,
            };

            this.clickSound = Scene.Assets.GetAsset<SoundEffect>("click_01");
        }

        protected override void OnMouseDown()
        {
            clickSound.Play(AudioManager.EffectVolume * 0.8f, 0f, 0f);

            base.OnMouseDown();
        }

        public override void Update()
        {
            // Reads Interactable before it is reassigned below, so the tint follows the result of
            // the previous Update.
            displaySprite.Color = Interactable ? Color.White : Color.DarkGray;

            // Uses >=, so having exactly the cost is enough: 100 resources against a cost of 100
            // enables the button.
            if(Player.Instance.Resources >= buildingInfo.cost)
            {
                costLabel.color = Palette.LightGreen;
                Interactable = true;
            }
            else
            {
                costLabel.color = Color.DarkRed;
                Interactable = false;
            }

            base.Update();
        }
    }
}
