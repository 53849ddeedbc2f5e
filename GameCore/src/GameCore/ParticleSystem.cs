/*
 * Emits, moves and draws simple square particles around its transform, with its settings held in
 * public fields. Update advances a clock that drives emission, burst cycles and self-destruction,
 * spawns particles at a fixed interval up to maxParticles, then ages, moves, recolours, resizes
 * and slows each live particle and removes expired ones. Draw culls particles near or beyond the
 * screen edges and draws the rest as rotated pixels, with a depth taken from their screen height.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameCore
{
    public class ParticleSystem : Transform
    {
        /// <summary>
        /// Receives the base particleSize and the fraction of lifetime remaining, which is 1 at
        /// spawn and falls to 0, and returns the size to use.
        /// </summary>
        public delegate float SizeBehaviour(float size, float normalizedLifetime);
        
        public enum EmissionType
        {
            Circle,
            Plane
        }

        private readonly List<Particle> particles;
        public float lifetime;
        public float duration;
        public float minDuration, maxDuration;
        private float time;
        /// <summary>
        /// Countdown in seconds until the next spawn; it may go negative within a frame.
        /// </summary>
        private float spawnTime;
        public int maxParticles;
        public EmissionType emissionType;
        public float emissionRate;
        public float particleSpeed;
        public bool randomVelocity;
        public Vector2 velocity;
        public bool randomRotation;
        public Vector2 emissionAreaSize;
        public float particleSize;
        public SizeBehaviour sizeBehaviour;
        public float particleRotation;
        public Color color;
        public bool colorOverLifetime;
        public Color startColor;
        public Color endColor;
        public bool isPlaying;
        public bool emissionEnabled;
        public bool loop;
        public Vector2 offset;
        public float dampen;
        public float drag;

        public bool burst;
        public float burstDuration;

        public ParticleSystem()
        {
            particles = new List<Particle>();
            color = Color.White;
            startColor = Color.White;
            endColor = Color.White;
            isPlaying = true;
            emissionEnabled = true;
            loop = true;
            lifetime = 1.0f;
            emissionRate = 1.0f;
            maxParticles = 15;
            particleSize = 1f;
            particleSpeed = 1f;
            dampen = 0f;
            randomVelocity = true;
            randomRotation = false;
            emissionAreaSize = Vector2.One;
            burstDuration = 1f;
        }

        public override bool IsVisible => true;

        public override void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < particles.Count; i++)
            {
                Vector2 pos = Camera.WorldToViewportPoint(particles[i].position + offset);
                // A culling margin of twice the particle size keeps particles that are partly on
                // screen.
                float s = particleSize * 2;

                if (pos.X < -s || pos.X > Screen.Width + s ||
                    pos.Y < -s || pos.Y > Screen.Height + s)
                {
                    continue;
                }

                // Depth rises with screen Y: with a height of 720, a particle at the top gets 180
                // / 1080 ≈ 0.17 and one at the bottom gets 900 / 1080 ≈ 0.83.
                float d = ((Screen.Height / 4 +
                            Camera.WorldToViewportPoint(particles[i].position + offset).Y) /
                           (Screen.Height * 1.5f));

                // The rectangle uses world coordinates plus offset, while the culling and depth
                // above use viewport coordinates.
                spriteBatch.Draw(TextureGenerator.Pixel,
                                 new Rectangle((int) (particles[i].position.X + offset.X),
                                               (int) (particles[i].position.Y + offset.Y),
                                               (int) particles[i].size,
                                               (int) particles[i].size),
                                 null,
                                 particles[i].color,
                                 particles[i].rotation,
                                 new Vector2(0.5f, 0.5f),
                                 SpriteEffects.None,
                                 d);
            }

            base.Draw(spriteBatch);
        }

        public override void Update()
        {
            if (isPlaying)
            {
                time += Time.DeltaTime;

                // With loop off, emission stops once duration has passed, and the object is
                // destroyed lifetime seconds later so that live particles can finish;
                // DestroyInstance ignores the repeated calls in later frames.
                if (!loop && time >= duration)
                {
                    emissionEnabled = false;
                    Destroy(lifetime);
                }

                // Bursts emit for burstDuration seconds and stay silent until duration, then
                // restart the clock with a new duration drawn between minDuration and maxDuration.
                if (burst && time >= burstDuration)
                {
                    emissionEnabled = false;

                    if (time >= duration)
                    {
                        time = 0;
                        emissionEnabled = true;
                        duration = Random.Range(minDuration, maxDuration);
                    }
                }

                if (emissionEnabled)
                {
                    spawnTime -= Time.DeltaTime;

                    if (spawnTime <= 0)
                    {
                        // emissionRate is the spawn interval in seconds, and this loop catches up
                        // after long frames: with a rate of 0.1 and a 0.25 frame, spawnTime goes
                        // -0.25, -0.15, -0.05, 0.05, spawning three particles.
                        while (spawnTime <= 0 && particles.Count < maxParticles)
                        {
                            spawnTime += emissionRate;
                            SpawnParticle();
                        }
                    }
                }

                // Iterates backwards so that RemoveAt does not shift particles not yet visited.
                for (int i = particles.Count - 1; i >= 0; i--)
                {
                    Particle particle = particles[i];
                    particle.lifetime -= Time.DeltaTime;
                    particle.position += particle.velocity * Time.DeltaTime *
                                         particleSpeed;

                    if (colorOverLifetime)
                    {
                        // The blend factor runs from 0 at spawn to 1 at expiry.
                        particle.color = Color.Lerp(startColor, endColor,
                                                    1 - particle.lifetime * (1f / lifetime));
                    }

                    particle.size = sizeBehaviour?.Invoke(particleSize, particle.lifetime / lifetime) ?? particle.size;
                    // Net effect: velocity shrinks by dampen × drag × DeltaTime per frame, so
                    // dampen 0.5, drag 2 and DeltaTime 0.1 remove 10%.
                    Vector2 v = particle.velocity * (1 - dampen);
                    particle.velocity -= (particle.velocity - v) * Time.DeltaTime *
                                         drag;

                    if (particle.lifetime <= 0)
                    {
                        particles.RemoveAt(i);
                    }
                    else
                    {
                        // Stores the updated particle back into the list.
                        particles[i] = particle;
                    }
                }
            }

            base.Update();
        }

        private Particle SpawnParticle()
        {
            Particle particle = new Particle
                                {
                                    rotation = randomRotation ? Random.Range(0, Mathf.PI * 2) : particleRotation,
                                    color = color,
                                    lifetime = lifetime,
                                    size = particleSize,
                                    velocity = (randomVelocity ? Random.InsideUnitCircle : Random.OnUnitCircle) +
                                               velocity
                                };

            // Circle spreads spawns over an ellipse whose radii come from emissionAreaSize; Plane
            // spreads them over a rectangle from the origin to emissionAreaSize. Both are in local
            // space and mapped through LocalToWorld.
            switch (emissionType)
            {
                case EmissionType.Circle:
                    particle.position =
                        Vector2.Transform(Random.InsideUnitCircle * emissionAreaSize, LocalToWorld);
                    break;
                case EmissionType.Plane:
                    particle.position = Vector2.Transform(
                        new Vector2(Random.NextFloat(), Random.NextFloat()) * emissionAreaSize, LocalToWorld);
                    break;
            }

            particles.Add(particle);
            return particle;
        }

        public override void OnDrawGizmos()
        {
            Gizmos.DrawTexture(Gizmos.Icons.particleSystemIcon, Position);
            base.OnDrawGizmos();
        }
    }
}
