/*
 * A button that cycles through three game speeds: each click advances the mode and sets
 * GameManager.Instance.GameSpeed to 1, 2 or 4. The label is rebuilt in every Update from the
 * current mode. The mode starts at Normal, and the constructor does not set GameSpeed.
 */
using System;
using GameCore.UI;
using GameCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceStationTycoon
{
	class SpeedUpButton : Button
	{
		private enum SpeedMode
		{
			Normal, Faster, Fastest
		}

		private readonly Text text;

		private SpeedMode speedMode;

		public SpeedUpButton(SlicedTexture texture)
			: base(texture)
		{
			text = new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro"))
			{
				Parent = this,
				layout = r => r.LocalPosition = -r.Parent.Size / 2f,
				color = Palette.Creme,
				text = "Speed: x1",
				FontSize = 2f,
				offset = new Vector2(0, -2)
			};
		}

		protected override void OnClick()
		{
			Scene.Assets.GetAsset<SoundEffect>("click_01").Play(0.8f * AudioManager.EffectVolume, 0, 0);
			// Adds one and wraps around the three enum values: Fastest (2) + 1 = 3, and 3 % 3 = 0
			// gives Normal.
			speedMode = (SpeedMode)((int)(speedMode + 1) % Enum.GetValues(typeof(SpeedMode)).Length);
			switch (speedMode)
			{
				case SpeedMode.Normal:
					GameManager.Instance.GameSpeed = 1;
					break;
				case SpeedMode.Faster:
					GameManager.Instance.GameSpeed = 2;
					break;
				case SpeedMode.Fastest:
					GameManager.Instance.GameSpeed = 4;
					break;
			}

			base.OnClick();
		}

		public override void Update()
		{
			// Rebuilt from scratch every frame so the label always matches speedMode.
			text.text = "Speed: ";
			switch (speedMode)
			{
				case SpeedMode.Normal:
					text.text += "x1";
					break;
				case SpeedMode.Faster:
					text.text += "x2";
					break;
				case SpeedMode.Fastest:
					text.text += "x4";
					break;
			}

			base.Update();
		}
	}
}
