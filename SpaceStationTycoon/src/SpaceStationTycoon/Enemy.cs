/*
 * An enemy ship that picks the nearest building other than stationB, turns and flies toward it,
 * and once in range slows down and fires projectiles at random intervals. Whenever the target is
 * null or destroyed, a new target is searched for. If the old target was lost while firing, a
 * pause of PAUSE_DURATION follows before firing can start again. Destroy removes the ship from the
 * GameManager's enemies list, and health handling comes from Entity.
 */
using System.Collections.Generic;
using GameCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace SpaceStationTycoon
{
    class Enemy : Entity
    {
        Building target;

        public float speed;
        readonly TiledTexture projectileTexture;

        float fireTime;
        readonly ParticleSystem engineParticles;
        float throttle;
        bool fire, pause;
        readonly SoundEffect shootSound;

        float pauseTime;

        /// <summary>
        /// Each enemy draws its own stop distance once and stores it squared, so the distance
        /// checks in Update need no square root.
        /// </summary>
        readonly float stopDistanceSquared;

        public Enemy(TiledTexture tiledTexture) : base(tiledTexture)
        {
            engineParticles = new ParticleSystem
            {
                emissionRate = 0.1f,
                particleSpeed = 15f,
                particleSize = 7f,
                lifetime = 0.35f,
                particleRotation = 45f * Mathf.Deg2Rad,
                sizeBehaviour = (float s, float l) => s * l,
                maxParticles = 5,
                startColor = Color.LimeGreen,
                endColor = Color.Black,
                colorOverLifetime = true,
                Parent = this,
                LocalPosition = new Vector2(-16f, 0f),
                offset = new Vector2(0f, -6f)
            };

            projectileTexture = Scene.Assets.GetAsset<TiledTexture>("bullet");
            speed = 200f;
            // The first shot comes after a random delay of 0.667 to 1.333 seconds.
            fireTime = Random.Range(2f / 3f, 4f / 3f);

            shootSound = Scene.Assets.GetAsset<SoundEffect>("shoot_01");

            stopDistanceSquared = Mathf.Pow(Random.Range(GameSettings.STOP_DISTANCE_MIN, GameSettings.STOP_DISTANCE_MAX), 2f);
        }

        public override void Update()
        {
            // True both when target is null (null != false) and when it is destroyed.
            if(target?.IsDestroyed != false)
            {
                // Losing a target in mid-fire starts the pause, which blocks firing at the next
                // target until pauseTime runs out.
                if(fire)
                {
                    pause = true;
                    pauseTime = GameSettings.PAUSE_DURATION;
                }

                fire = false;
                var closest = GameManager.Instance.GetClosestBuildings(Position, 5, false);

                if(closest.Count > 0)
                {
                    // Skips stationB by taking the second-closest building. If stationB is the
                    // only result, target is left unchanged, so the search repeats next frame.
                    if (closest[0].Item1 != GameManager.Instance.stationB)
                        target = closest[0].Item1;
                    else if (closest.Count > 1)
                        target = closest[1].Item1;
                }
            }
            else
            {
                Vector2 direction = target.Position - Position;
                float distanceSquared = direction.LengthSquared();
                float throttleRangeSquared = Mathf.Pow(GameSettings.THROTTLE_RANGE, 2);

                // Firing starts inside √(THROTTLE_RANGE² + stop²); with a 300 range and a 200 stop
                // distance that is √130000 ≈ 360.6 units.
                if (!pause && distanceSquared < (throttleRangeSquared + stopDistanceSquared))
                {
                    fire = true;
                }
                else
                {
                    // Outside firing range, throttle rises by 0.1 per second, so it takes 10
                    // seconds to go from 0 to full.
                    throttle += Time.DeltaTime * 0.1f;
                    throttle = Mathf.Clamp01(throttle);
                }

                direction.Normalize();

                // WrapAngle on the difference picks the shorter way round. Each frame covers
                // DeltaTime × 0.5 of the remaining angle, about 0.83% at 60 fps.
                Rotation = MathHelper.WrapAngle(Mathf.Lerp(Rotation, Rotation + MathHelper.WrapAngle(direction.GetAngle() - Rotation), Time.DeltaTime * 0.5f));

                if (distanceSquared > stopDistanceSquared)
                {
                    engineParticles.emissionEnabled = true;

                    // Moves along the current heading, not straight at the target, so the ship
                    // curves while it turns.
                    Position += Forward * Time.DeltaTime * speed * throttle;
                }
            }

            if (fire)
            {
                // While firing, throttle drains at 0.5 per second, dropping from 1 to 0 in 2
                // seconds.
                throttle -= Time.DeltaTime * 0.5f;
                throttle = Mathf.Clamp01(throttle);

                engineParticles.emissionEnabled = false;
                fireTime -= Time.DeltaTime;

                if (fireTime <= 0f)
                {
                    // Rerolls the delay for each shot, so shots stay 0.667 to 1.333 seconds apart.
                    fireTime = Random.Range(2f / 3f, 4f / 3f);

                    new Projectile(projectileTexture, target, GameSettings.ENEMY_DAMAGE)
                        {
                            Position = Position
                        };

                    new AudioSource(shootSound, 0.2f * AudioManager.EffectVolume, 0f, 500f)
                        {
                            Position = Position
                        };
                }
            }
            else if(pause)
            {
                // Counts down only in frames where the ship is not firing, since this branch sits
                // in the else.
                pauseTime -= Time.DeltaTime;
                if (pauseTime <= 0f) pause = false;
            }

            base.Update();
        }

        public override void Destroy(float delay = 0)
        {
            // Removes the ship from the enemies list first, so it is unregistered before base
            // destruction runs.
            GameManager.Instance.enemies.Remove(this);

            base.Destroy(delay);
        }
    }
}
