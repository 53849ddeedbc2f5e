/*
 * Homing shot that steers toward its target each frame at speed pixels per second. On reaching it,
 * the shot snaps there, spawns a hit effect and sound, subtracts damage from the target's Health
 * and destroys itself. If the target is null or destroyed, it keeps flying along its last
 * direction until its random life runs out.
 */
using GameCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace SpaceStationTycoon;

internal class Projectile : StackedSprite
{
    private readonly Entity target;
    private readonly int damage;
    private Vector2 direction;
    private float life;

    /// <summary>
    ///   pixels per seconds
    /// </summary>
    public float speed;

    public Projectile(TiledTexture tiledTexture, Entity target, int damage) : base(tiledTexture)
    {
        this.target = target;
        this.damage = damage;
        life = Random.Range(GameSettings.PROJECTILE_MIN_LIFE, GameSettings.PROJECTILE_MAX_LIFE);
        speed = 200f;
    }

    public override void Awake()
    {
        Rotation = (target.Position - Position).GetAngle();
        base.Awake();
    }

    public override void Update()
    {
        if (target?.IsDestroyed == false)
        {
            direction = target.Position - Position;
            float distanceSquared = direction.LengthSquared();
            direction.Normalize();
            Vector2 velocity = direction * Time.DeltaTime * speed;

            // Squared lengths avoid square roots: at speed 200 and 0.016 s a step is 3.2 px, 10.24
            // squared, so a target 3 px away (9) is reached this frame instead of overshot.
            if (velocity.LengthSquared() > distanceSquared)
            {
                Position = target.Position;

                ParticleSystemPresets.CreateBulletHitEffect(Position);
                new AudioSource(Scene.Assets.GetAsset<SoundEffect>("hit_01"),
                                0.2f * AudioManager.EffectVolume, 0f, 500f)
                { Position = Position };

                target.Health -= damage;

                Destroy();
            }
            else
            {
                Position += velocity;
            }
        }
        else
        {
            Position += direction * Time.DeltaTime * speed;

            life -= Time.DeltaTime;

            if (life <= 0f)
            {
                ParticleSystemPresets.CreateDestroyBuildingEffect(Position);
                Destroy();
            }
        }

        // The wrapped difference picks the shorter turn, and the rotation eases toward the heading
        // by a fraction of five times delta time each frame.
        Rotation = MathHelper.WrapAngle(Mathf.Lerp(Rotation, Rotation + MathHelper.WrapAngle(direction.GetAngle() - Rotation), Time.DeltaTime * 5f));

        base.Update();
    }
}
