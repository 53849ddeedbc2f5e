/*
 * A resource source drawn as a stacked sprite that runs down to zero. Miners draw from Resources
 * through RemoveResources, which never takes it below zero, and Update grays the sprite out once
 * it is empty.
 */
using GameCore;
using Microsoft.Xna.Framework;

namespace SpaceStationTycoon
{
    class Asteroid : StackedSprite
    {
        public float Resources { get; private set; }

        public Asteroid(TiledTexture tiledTexture, int resourceAmount) : base(tiledTexture)
        {
            Resources = resourceAmount;
        }

        /// <summary>
        /// Returns the amount actually taken, capped at what is left: asking for 5 with 3 left
        /// returns 3 and leaves 0.
        /// </summary>
        public float RemoveResources(float amount)
        {
            if (Resources >= amount)
            {
                Resources -= amount;
                return amount;
            }
            else
            {
                var remainingResources = Resources;
                Resources = 0;
                return remainingResources;
            }
        }

        public override void Update()
        {
            if (Resources <= 0f)
            {
                Color = Palette.GrayedOut;
            }

            base.Update();
        }
    }
}
