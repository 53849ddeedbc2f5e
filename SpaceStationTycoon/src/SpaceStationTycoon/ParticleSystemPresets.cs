/*
 * Factory methods that each build and return a new, preconfigured ParticleSystem at the given
 * position; Projectile calls them for their effect and discards the result. Most presets fade from
 * a start color to black over each particle's lifetime and shrink particles with sizeBehaviour s *
 * l. The one-shot presets set emissionRate to 0 and loop to false, while the spark and smoke
 * presets loop with a nonzero rate. particleRotation is drawn anew on every call, so repeated
 * effects at one spot are not aligned.
 */
using GameCore;
using Microsoft.Xna.Framework;

namespace SpaceStationTycoon;

internal static class ParticleSystemPresets
{
    /// <summary>
    /// One-shot ring: emissionRate 0 with loop off and a 0.5 s duration, 10 particles at speed 400
    /// slowed by dampen and drag, with randomVelocity off.
    /// </summary>
    public static ParticleSystem CreateSpawnRing(Vector2 position)
    {
        // sizeBehaviour s * l scales size linearly with l: with particleSize 5, l = 0.5 gives 2.5
        // and l = 0 gives 0.
        return new ParticleSystem
               {
                   Position = position,
                   colorOverLifetime = true,
                   startColor = Palette.LightGreen,
                   endColor = Color.Black,
                   lifetime = 0.8f,
                   maxParticles = 10,
                   emissionRate = 0,
                   loop = false,
                   duration = 0.5f,
                   particleRotation = Random.Range(0, MathHelper.TwoPi),
                   particleSpeed = 400f,
                   dampen = 0.75f,
                   drag = 25f,
                   particleSize = 5f,
                   sizeBehaviour = (s, l) => s * l,
                   randomVelocity = false,
               };
    }

    /// <summary>
    /// Same settings as the spawn ring except for the DarkGray start color; Projectile uses it when
    /// a projectile's life runs out without a hit.
    /// </summary>
    public static ParticleSystem CreateDestroyBuildingEffect(Vector2 position)
    {
        return new ParticleSystem
               {
                   Position = position,
                   colorOverLifetime = true,
                   startColor = Palette.DarkGray,
                   endColor = Color.Black,
                   lifetime = 0.8f,
                   maxParticles = 10,
                   emissionRate = 0,
                   loop = false,
                   duration = 0.5f,
                   particleRotation = Random.Range(0, MathHelper.TwoPi),
                   particleSpeed = 400f,
                   dampen = 0.75f,
                   drag = 25f,
                   particleSize = 5f,
                   sizeBehaviour = (s, l) => s * l,
                   randomVelocity = false,
               };
    }

    /// <summary>
    /// Smaller, shorter variant of the ring: 5 particles living 0.6 s, starting orange.
    /// </summary>
    public static ParticleSystem CreateBulletHitEffect(Vector2 position)
    {
        return new ParticleSystem
               {
                   Position = position,
                   colorOverLifetime = true,
                   startColor = Palette.Orange,
                   endColor = Color.Black,
                   lifetime = 0.6f,
                   maxParticles = 5,
                   emissionRate = 0,
                   loop = false,
                   duration = 0.5f,
                   particleRotation = Random.Range(0, MathHelper.TwoPi),
                   particleSpeed = 400f,
                   dampen = 0.75f,
                   drag = 25f,
                   particleSize = 5f,
                   sizeBehaviour = (s, l) => s * l,
                   randomVelocity = false,
               };
    }

    /// <summary>
    /// Looping spark emitter with random velocity and rotation around a base velocity of (1, -1),
    /// with burst enabled and burstDuration, minDuration and maxDuration configured.
    /// </summary>
    public static ParticleSystem CreateSparkEffect(Vector2 position)
    {
        return new ParticleSystem
               {
                   Position = position,
                   colorOverLifetime = true,
                   startColor = Palette.Orange,
                   endColor = Color.Black,
                   lifetime = 1f,
                   maxParticles = 15,
                   emissionRate = 0.1f,
                   loop = true,
                   duration = 5f,
                   particleRotation = Random.Range(0, MathHelper.TwoPi),
                   particleSpeed = 50f,
                   dampen = 0.65f,
                   drag = 2f,
                   particleSize = 5f,
                   sizeBehaviour = (s, l) => s * l,
                   randomVelocity = true,
                   randomRotation = true,
                   velocity = new Vector2(1, -1),
                   burst = true,
                   burstDuration = 2f,
                   minDuration = 3f,
                   maxDuration = 5f
               };
    }

    /// <summary>
    /// Long-lived looping smoke emitted over an 8 by 8 area; dampen and drag are not set, so they
    /// keep their ParticleSystem defaults.
    /// </summary>
    public static ParticleSystem CreateSmokeEffect(Vector2 position)
    {
        // s * sin(pi * l) makes size swell and shrink: with particleSize 7 it is 0 at l = 0, 7 at
        // l = 0.5 and back to 0 at l = 1.
        return new ParticleSystem
               {
                   Position = position,
                   colorOverLifetime = true,
                   startColor = Palette.Gray,
                   endColor = Color.Black,
                   lifetime = 7f,
                   maxParticles = 35,
                   emissionRate = 0.2f,
                   loop = true,
                   duration = 3f,
                   particleRotation = Random.Range(0, MathHelper.TwoPi),
                   particleSpeed = 10f,
                   particleSize = 7f,
                   sizeBehaviour = (s, l) => s * Mathf.Sin(MathHelper.Pi * l),
                   randomVelocity = true,
                   randomRotation = true,
                   velocity = new Vector2(1, -1),
                   emissionAreaSize = new Vector2(8, 8)
               };
    }

    /// <summary>
    /// Trail preset that sets neither loop nor duration, so both keep their ParticleSystem
    /// defaults; rotations are given in degrees and converted with Deg2Rad, and the color is XNA's
    /// OrangeRed rather than a palette entry.
    /// </summary>
    public static ParticleSystem CreateMissileTrail(Vector2 position)
    {
        return new ParticleSystem
               {
                   Position = position,
                   LocalRotation = 90f * Mathf.Deg2Rad,
                   emissionRate = 0.075f,
                   particleSpeed = 10f,
                   particleSize = 4f,
                   lifetime = 0.22f,
                   particleRotation = 45f * Mathf.Deg2Rad,
                   sizeBehaviour = (s, l) => s * l,
                   maxParticles = 7,
                   startColor = Color.OrangeRed,
                   endColor = Color.Black,
                   colorOverLifetime = true
               };
    }

    /// <summary>
    /// Like the spawn ring but purple, lasting 1 s over a 0.8 s duration with lower dampen and
    /// drag, and with randomVelocity on.
    /// </summary>
    public static ParticleSystem CreateEnemySpawnEffect(Vector2 position)
    {
        return new ParticleSystem
               {
                   Position = position,
                   colorOverLifetime = true,
                   startColor = Palette.DarkPurple,
                   endColor = Color.Black,
                   lifetime = 1f,
                   maxParticles = 10,
                   emissionRate = 0f,
                   loop = false,
                   duration = 0.8f,
                   particleRotation = Random.Range(0, MathHelper.TwoPi),
                   particleSpeed = 400f,
                   dampen = 0.65f,
                   drag = 20f,
                   particleSize = 5f,
                   sizeBehaviour = (s, l) => s * l,
                   randomVelocity = true
               };
    }
}
