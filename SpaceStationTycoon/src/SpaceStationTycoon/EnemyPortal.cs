/*
 * A decorative portal made of two children of this transform: a purple particle cloud over a 75 ×
 * 75 area, and a stacked sprite model that starts at a random angle and slowly spins.
 */
using GameCore;
using Microsoft.Xna.Framework;

namespace SpaceStationTycoon
{
    class EnemyPortal : Transform
    {
        readonly ParticleSystem particleSystem;
        readonly StackedSprite portalModel;

        public EnemyPortal()
        {
            particleSystem = new ParticleSystem
            {
                Parent = this,
                startColor = Palette.DarkPurple,
                endColor = Palette.Black,
                colorOverLifetime = true,
                particleSize = 5f,
                sizeBehaviour = (float s, float l) => Mathf.Sin(l * MathHelper.Pi) * s,
                emissionAreaSize = new Vector2(75f, 75f),
                emissionRate = 0.075f,
                maxParticles = 25,
                randomRotation = true
            };

            portalModel = new StackedSprite(Scene.Assets.GetAsset<TiledTexture>("enemy_portal_01"))
            {
                Parent = this,
                Rotation = Random.Range(0f, MathHelper.TwoPi)
            };
        }

        public override void Update()
        {
            // Turns at 0.1 radians per second, about 63 seconds for a full turn.
            portalModel.Rotation += Time.DeltaTime * 0.1f;

            base.Update();
        }
    }
}
