/*
 * A mining building that pulls resources from one asteroid into the player's stock while it is
 * linked to the base network. ConnectToAsteroid has to run before Update, because Update and
 * Destroy both use the asteroid line it creates. Update runs the mine timer and styles the line.
 * MineResources moves the resources and shows floating feedback text.
 */
using GameCore;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceStationTycoon
{
  internal class Miner : Building
  {
    private Line2D lineToAsteroid;

    private Asteroid asteroid;
    /// <summary>
    /// Seconds left until the next mining attempt. It counts down only while the miner is connected
    /// to the base.
    /// </summary>
    private float mineTime;
    /// <summary>
    /// Seconds left of the bright blue flash that follows a successful mine.
    /// </summary>
    private float blinkTime;
    private readonly Indicator connectionIndicator;
    private readonly float blinkDuration = 0.1f;

    public Miner(BuildingInfo buildingInfo) : base(buildingInfo)
    {
      connectionIndicator = CreateConnectionIndicator();

      MaxHealth = GameSettings.MINER_MAX_HEALTH;
      Health = MaxHealth;

      mineTime = GameSettings.MINE_DELAY;
    }

    public override void Update()
    {
      if (IsConnectedToBase)
      {
        mineTime -= Time.DeltaTime;
      }
      else
      {
        // A disconnected miner's line turns red, but the blink below still overrides this while
        // blinkTime is running.
        lineToAsteroid.color = Palette.DarkRed;
      }

      if (mineTime <= 0)
      {
        MineResources(GameSettings.MINE_AMOUNT);
        if (asteroid.Resources <= 0)
        {
          // Once the asteroid is empty, the miner retries every 3 seconds instead of every
          // MINE_DELAY. Each retry goes through the depleted branch in MineResources.
          mineTime = 3;
        }
        else
        {
          mineTime = GameSettings.MINE_DELAY;
        }
      }

      if (blinkTime > 0)
      {
        blinkTime -= Time.DeltaTime;
        lineToAsteroid.color = Palette.Blue;
      }
      else if (IsConnectedToBase)
      {
        lineToAsteroid.color = Palette.DarkBlue;
      }

      // The line is solid while connected and dashed with size 5 while not.
      lineToAsteroid.dashSize = IsConnectedToBase ? 0 : 5;
      base.Update();
    }

    protected override void OnConnectionChanged(bool isConnected)
    {
      connectionIndicator.SetActive(!isConnected);
    }

    private void MineResources(float amount)
    {
      if (asteroid != null)
      {
        // A depleted asteroid pays nothing. Instead the miner is grayed out, its line is removed
        // and a message floats above the asteroid.
        if(asteroid.Resources <= 0)
        {
          Color = Palette.GrayedOut;
          lineToAsteroid.Destroy();
          new ParticleText(Scene.Assets.GetAsset<SpriteFont>("Efforts"), asteroid.Position)
          {
            Position = Camera.WorldToViewportPoint(asteroid.Position),
            text = "Asteroid depleted!",
            color = Palette.DarkGray,
            targetOffset = new Vector2(0, -25),
            FontSize = 1.5f
          };
          
          return;
        }

        // Whatever RemoveResources returns is credited to the player and shown; for example, a
        // return of 5 adds 5 to Resources and displays "+5".
        float remainder = asteroid.RemoveResources(amount);
        Player.Instance.Resources += remainder;

        new ParticleText(Scene.Assets.GetAsset<SpriteFont>("Efforts"), Position)
        {
          Position = Camera.WorldToViewportPoint(Position),
          text = $"+{remainder}",
          color = Palette.Blue,
          targetOffset = new Vector2(0, -25),
          FontSize = 1.5f
        };

        blinkTime = blinkDuration;
      }
    }

    public void ConnectToAsteroid(Asteroid asteroid)
    {
      this.asteroid = asteroid;
      lineToAsteroid = new Line2D();
      // The miner turns to face the asteroid. The line's endpoints are fixed from the current
      // positions, so Position must already be final.
      Rotation = (asteroid.Position - Position).GetAngle();
      lineToAsteroid.Destroy();
      lineToAsteroid = new Line2D()
      {
        start = Position,
        end = asteroid.Position,
        color = Palette.DarkBlue,
        thickness = 2,
      };
    }

    public override void Destroy(float delay = 0)
    {
      // Passing the same delay on removes the line and indicator together with the building.
      lineToAsteroid.Destroy(delay);
      connectionIndicator.Destroy(delay);
      base.Destroy(delay);
    }
  }
}
