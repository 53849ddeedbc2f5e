/*
 * A defensive building that fires projectiles at nearby enemies while it is linked to the base.
 * Each time its timer runs out, Update takes the three enemies nearest to it from
 * GameManager.Instance.enemies, keeps those within MISSILE_LAUNCHER_FIRE_RANGE and targets one of
 * them at random. FireMissile creates the projectile with a trail attached, and the connection
 * indicator is visible while the launcher is disconnected.
 */
using System;
using System.Collections.Generic;

using GameCore;

using Microsoft.Xna.Framework;

using Random = GameCore.Random;

namespace SpaceStationTycoon
{
  internal class MissileLauncher : Building
  {
    private float fireTime;
    private readonly TiledTexture missileTexture;
    private readonly Indicator connectionIndicator;

    public MissileLauncher(BuildingInfo buildingInfo) : base(buildingInfo)
    {
      connectionIndicator = CreateConnectionIndicator();

      MaxHealth = GameSettings.MISSILE_LAUNCHER_MAX_HEALTH;
      Health = MaxHealth;
      missileTexture = Scene.Assets.GetAsset<TiledTexture>("missile");
      fireTime = GameSettings.MISSILE_LAUNCHER_FIRE_DELAY;
    }

    public override void Update()
    {
      if (IsConnectedToBase)
      {
        fireTime -= Time.DeltaTime;
      }

      // The timer counts down only while connected, and it resets to the full delay after every
      // check, even when nothing was in range.
      if (fireTime <= 0)
      {
        // The distances come back squared, which is why the range is squared before comparing.
        List<Tuple<ITransform, float>> closestEnemies = GameManager.Instance.GetClosestTransforms(GameManager.Instance.enemies, Position, 3);
        List<ITransform> inRange = new List<ITransform>();
        foreach (Tuple<ITransform, float> tuple in closestEnemies)
        {
          if (tuple.Item2 <= Mathf.Pow(GameSettings.MISSILE_LAUNCHER_FIRE_RANGE, 2))
            inRange.Add(tuple.Item1);
        }

        if (inRange.Count > 0)
        {
          // The candidates are sorted nearest first, so the in-range ones sit at the front of
          // closestEnemies, and the random index below inRange.Count picks among them.
          FireMissile(closestEnemies[Random.Range(0, inRange.Count)]);
        }

        fireTime = GameSettings.MISSILE_LAUNCHER_FIRE_DELAY;
      }

      // The launcher spins at 0.5 radians per second whether or not it is connected.
      Rotation += Time.DeltaTime * 0.5f;
      base.Update();
    }

    protected override void OnConnectionChanged(bool isConnected)
    {
      connectionIndicator.SetActive(!isConnected);
    }

    private void FireMissile(Tuple<ITransform, float> closestEnemy)
    {
      Projectile projectile = new Projectile(missileTexture, (Entity)closestEnemy.Item1, GameSettings.MISSILE_LAUNCHER_DAMAGE)
      {
        Position = Position,
        speed = 300
      };
      ParticleSystem trail = ParticleSystemPresets.CreateMissileTrail(Position);
      // Parenting the trail to the projectile makes it follow the missile, offset from its centre.
      trail.Parent = projectile;
      trail.LocalPosition = new Vector2(-8, 0);
      trail.offset = new Vector2(0, -2);
    }

    public override void Destroy(float delay = 0)
    {
      // The indicator is destroyed with the same delay, so it disappears along with the launcher.
      connectionIndicator.Destroy(delay);
      base.Destroy(delay);
    }
  }
}
