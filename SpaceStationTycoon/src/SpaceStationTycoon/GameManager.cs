using System;
using System.Collections.Generic;

using GameCore;
using GameCore.UI;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Random = GameCore.Random;

namespace SpaceStationTycoon
{
  internal class GameManager : GameObject
  {
    public delegate void GameOverEventHandler();
    public event GameOverEventHandler GameOver;

    public delegate void WinEventHandler();
    public event WinEventHandler Win;

    public enum GameState
    {
      Play,
      GameOver,
      Win
    }

    public static GameManager Instance { get; private set; }
    public float SpawnTime { get; private set; }

    public float GameSpeed
    {
      get => gameSpeed;
      set
      {
        Time.TimeScale = value;
        gameSpeed = value;
      }
    }

    public Station stationA, stationB;

    public List<Asteroid> asteroids = new List<Asteroid>();
    public List<Building> buildings = new List<Building>();
    private readonly List<EnemyPortal> portals = new List<EnemyPortal>();
    private readonly List<Line2D> hintLines = new List<Line2D>();

    private float buildingDestroyTime;

    public Dictionary<BuildingType, BuildingInfo> buildingInfo = new Dictionary<BuildingType, BuildingInfo>();

    public List<ITransform> enemies = new List<ITransform>();

    private float enemySpawnDelay = 5;
    private float enemySpawnCount = 3;
    public bool paused;
    private Text gameoverText;
    private Button retryButton;
    private Text retryButtonText;

    private Station currentFocus;
    public GameState state = GameState.Play;

    private ScreenFade screenFade;

    private readonly List<ParticleSystem> stationEffects = new List<ParticleSystem>();

    private float gameSpeed;

    public GameManager()
    {
      Instance = this;
      buildingInfo.Add(BuildingType.Miner,
        new BuildingInfo(
          "Miner",
          "Mines resources near asteroids.",
          GameSettings.MINER_COST,
          Scene.Assets.GetAsset<TiledTexture>("miner_01"),
          BuildingType.Miner, 1));

      buildingInfo.Add(BuildingType.Node,
        new BuildingInfo(
          "Node",
          "Used to connect buildings and stations.",
          GameSettings.NODE_COST,
          Scene.Assets.GetAsset<TiledTexture>("node_01"),
          BuildingType.Node, 4));

      buildingInfo.Add(BuildingType.MissileLauncher,
        new BuildingInfo(
          "Missile Launcher",
          "Fires missiles at enemies in range.",
          GameSettings.MISSILE_LAUNCHER_COST,
          Scene.Assets.GetAsset<TiledTexture>("weapon_base_01"),
          BuildingType.MissileLauncher, 1));

      buildingInfo.Add(BuildingType.Station,
        new BuildingInfo(
          "Station",
          "",
          GameSettings.STATION_COST,
          Scene.Assets.GetAsset<TiledTexture>("station_01"),
          BuildingType.Station, 10));
      SpawnTime = GameSettings.INITIAL_SPAWN_DELAY;

      currentFocus = stationB;

      GameSpeed = 1;
    }

    public override void Update()
    {
      if (stationA?.IsDestroyed != false)
      {
        if (state == GameState.Play)
        {
          state = GameState.GameOver;
          screenFade = new ScreenFade(2);
          gameoverText = new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro"))
          {
            Position = Screen.Center,
            Pivot = new Vector2(0.5f, 0.5f),
            FontSize = 4
          };
          gameoverText.layout = new RectTransform.LayoutRule(r => r.Position = Screen.Center);
          gameoverText.color = Color.Transparent;
          gameoverText.text = "GAME OVER";

          retryButton = new Button(Scene.Assets.GetAsset<SlicedTexture>("panelSliced"))
          {
            Position = Screen.Center + new Vector2(0, 100),
            Size = new Vector2(180, 48)
          };
          retryButton.color = Color.Transparent;

          retryButtonText = new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro"))
          {
            Parent = retryButton,
            color = Palette.Creme,
            text = "Retry",
            LocalPosition = Vector2.Zero,
            FontSize = 2
          };

          retryButton.Click += (_, args) =>
                               {
                                 Scene.Assets.GetAsset<SoundEffect>("click_01").Play(0.8f * AudioManager.EffectVolume, 0, 0);
                                 retryButton.Interactable = false;
                                 ScreenFade fade = new ScreenFade(GameSettings.SCREEN_FADE_DURATION);
                                 fade.FadeInDone += ReloadMainScene;
                                 fade.FadeIn();
                               };

          GameSpeed = 1;

          for (int i = 0; i < hintLines.Count; i++)
          {
            hintLines[i].Destroy();
          }
          hintLines.Clear();

          buildings.Remove(stationB);
          GameOver?.Invoke();
        }

        if (state == GameState.GameOver)
        {
          buildingDestroyTime -= Time.DeltaTime;
          if (buildingDestroyTime <= 0)
          {
            if (buildings.Count > 0)
              buildings[Random.Range(0, buildings.Count)].Destroy();
            buildingDestroyTime = Random.Range(0, 0.15f);
          }

          screenFade.FadeIn();
          gameoverText.color = Color.Lerp(Color.Transparent, Palette.White, screenFade.Time);
          retryButton.Alpha = screenFade.Time * 1.2f - 1;
          retryButtonText.color = Color.Lerp(Color.Transparent, Palette.Creme, screenFade.Time * 1.2f - 1);
        }
      }

      SpawnTime -= Time.DeltaTime;
      if (SpawnTime <= 0)
      {
        for (int i = 0; i < enemySpawnCount; i++)
        {
          SpawnEnemy();
        }

        enemySpawnDelay++;
        enemySpawnCount += GameSettings.ENEMY_SPAWN_COUNT_INCREMENT;
        SpawnTime = enemySpawnDelay;
      }


      if (Input.GetKeyDown(Keys.Space))
      {
        FocusCamera(stationA.Position);
      }

      if (stationB.IsConnectedToBase && Player.Instance.Resources >= GameSettings.TRANSFER_AMOUNT && Player.Instance.Resources >= GameSettings.TRANSFER_MINIMUM)
      {
        Player.Instance.Resources -= GameSettings.TRANSFER_AMOUNT * Time.DeltaTime;
        Player.Instance.TransferredResources += GameSettings.TRANSFER_AMOUNT * Time.DeltaTime;
      }

      if (Player.Instance.TransferredResources >= GameSettings.TRANSFER_LIMIT)
      {
        if (state == GameState.Play)
        {
          state = GameState.Win;

          QuestPanel.Instance.CompleteQuest("resources");

          new DialogWindow(
            Scene.Assets.GetAsset<SlicedTexture>("panelSliced"),
            Scene.Assets.GetAsset<SpriteFont>("MatchupPro"),
            "You successfully transferred all resources.",
            "Main Menu",
            "Replay",
            Scene.Assets.GetAsset<SlicedTexture>("panelSliced"),
            out Button okButton,
            out Button cancelButton);

          okButton.Click += (_, args) =>
                            {
                              Scene.Assets.GetAsset<SoundEffect>("click_01").Play(0.8f * AudioManager.EffectVolume, 0, 0);

                              ScreenFade fade = new ScreenFade(GameSettings.SCREEN_FADE_DURATION);
                              fade.FadeInDone += LoadMainMenu;

                              okButton.Interactable = false;
                              cancelButton.Interactable = false;

                              fade.FadeIn();
                            };

          cancelButton.Click += (_, args) =>
                                {
                                  Scene.Assets.GetAsset<SoundEffect>("click_01").Play(0.8f * AudioManager.EffectVolume, 0, 0);

                                  ScreenFade fade = new ScreenFade(GameSettings.SCREEN_FADE_DURATION);
                                  fade.FadeInDone += ReloadMainScene;
                                  okButton.Interactable = false;
                                  cancelButton.Interactable = false;

                                  fade.FadeIn();
                                };

          GameSpeed = 1;

          foreach (ParticleSystem stationEffect in stationEffects)
          {
            stationEffect.burst = false;
            stationEffect.emissionEnabled = false;
          }

          Win?.Invoke();
        }
      }

      if (Input.GetKeyDown(Keys.Tab))
      {
        if (currentFocus == stationB)
        {
          currentFocus = stationA;
        }
        else
        {
          currentFocus = stationB;
        }

        FocusCamera(currentFocus.Position);
      }

      if (Input.GetKeyDown(Keys.Escape) && !paused && state == GameState.Play)
        Pause(true);

#if DEBUG
      if (Gizmos.enabled)
      {
        if (Input.GetKeyDown(Keys.R))
        {
          ReloadMainScene();
        }

        if (!paused)
        {
          if (Input.GetKey(Keys.Enter))
            Time.TimeScale = 10;
          else
            Time.TimeScale = GameSpeed;
        }
      }
#endif
      base.Update();
    }

    private void FocusCamera(Vector2 position)
    {
      Camera.main.Position = position;
    }

    private void ReloadMainScene()
    {
      SceneManager.UnloadScene(SceneManager.ActiveScene);
      SceneManager.LoadScene(new LoadingScreen(new MainScene()));
    }

    private void LoadMainMenu()
    {
      SceneManager.UnloadScene(SceneManager.ActiveScene);
      SceneManager.LoadScene(new MainMenuScene());
      new ScreenFade(GameSettings.SCREEN_FADE_DURATION).FadeOut();
    }

    public void GenerateAsteroids(int count)
    {
      TiledTexture asteroid = Scene.Assets.GetAsset<TiledTexture>("asteroid_01");
      TiledTexture asteroid2 = Scene.Assets.GetAsset<TiledTexture>("asteroid_02");
      for (int i = 0; i < count; i++)
      {
        TiledTexture texture;
        int resources;
        if (Random.Range(0, 2) == 0)
        {
          texture = asteroid;
          resources = GameSettings.MIN_ASTEROID_RESOURCES;
        }
        else
        {
          texture = asteroid2;
          resources = GameSettings.MAX_ASTEROID_RESOURCES;
        }

        Asteroid a = new Asteroid(texture, resources)
        {
          Position = Random.InsideUnitCircle * GameSettings.ASTEROID_SPAWN_RADIUS,
          Rotation = Random.Range(0, MathHelper.TwoPi)
        };
        asteroids.Add(a);
      }
    }

    public void CreateStations()
    {
      stationA = new Station(buildingInfo[BuildingType.Station], true);
      stationB = new Station(buildingInfo[BuildingType.Station])
      {
        Position = Random.OnUnitCircle * GameSettings.STATION_SPAWN_DISTANCE,
      };
      stationB.TiledTexture = Scene.Assets.GetAsset<TiledTexture>("station_02");
      stationEffects.Add(ParticleSystemPresets.CreateSparkEffect(stationB.Position));
      stationEffects.Add(ParticleSystemPresets.CreateSmokeEffect(stationB.Position));

      buildings.Add(stationA);
      buildings.Add(stationB);
    }

    public void CreateHintLines()
    {
      List<ITransform> GetTransformsNextToLineSegment(IEnumerable<ITransform> collection, Vector2 start, Vector2 end)
      {
        List<ITransform> transforms = new List<ITransform>();
        Vector2 segment = end - start;
        foreach (ITransform transform in collection)
        {
          if (Vector2.Dot(segment, transform.Position - start) >= 0 && Vector2.Dot(-segment, transform.Position - end) >= 0)
          {
            transforms.Add(transform);
          }
        }

        return transforms;
      }

      ITransform current = stationA;
      List<ITransform> allObjects = new List<ITransform>();

      foreach (Asteroid asteroid in asteroids)
      {
        allObjects.Add(asteroid);
      }

      allObjects.Add(stationB);

      while (current != stationB)
      {
        allObjects = GetTransformsNextToLineSegment(allObjects, current.Position, stationB.Position);
        Tuple<ITransform, float> closest = GetClosestTransform(allObjects, current.Position, null);
        hintLines.Add(new PersistentLine2D()
        {
          start = current.Position,
          end = closest.Item1.Position,
          color = Palette.DarkGray,
          dashSize = 5
        });

        allObjects.Remove(current);
        current = closest.Item1;
      }
    }

    public void CreateEnemyPortals()
    {
      for (int i = 0; i < 7; i++)
      {
        portals.Add(new EnemyPortal()
        {
          Position = Random.OnUnitCircle * GameSettings.PORTAL_SPAWN_DISTANCE
        });
      }
    }

    public void SpawnEnemy()
    {
      EnemyPortal portal = portals[Random.Range(0, portals.Count)];
      Vector2 position = portal.Position + Random.InsideUnitCircle * 100;

      ParticleSystemPresets.CreateEnemySpawnEffect(position);
      Enemy enemy = new Enemy(Scene.Assets.GetAsset<TiledTexture>("ship_01"))
      {
        Position = position,
        Rotation = Random.Range(0, MathHelper.TwoPi),
      };

      enemies.Add(enemy);
    }

    public Tuple<ITransform, float> GetClosestTransform(List<ITransform> collection, Vector2 position, ITransform excludedObject)
    {
      float distanceSq = float.MaxValue;
      ITransform closestTransform = null;
      for (int i = 0; i < collection.Count; i++)
      {
        float sqrDistance = Vector2.DistanceSquared(position, collection[i].Position);
        if (sqrDistance <= distanceSq && !collection[i].Equals(excludedObject))
        {
          distanceSq = sqrDistance;
          closestTransform = collection[i];
        }
      }

      if (closestTransform != null)
        return new Tuple<ITransform, float>(closestTransform, Mathf.Sqrt(distanceSq));
      return null;
    }

    public List<Tuple<T, float>> GetClosestTransforms<T>(IEnumerable<T> collection, Vector2 position, int count = 1) where T : ITransform
    {
      List<Tuple<T, float>> transforms = new List<Tuple<T, float>>();
      foreach (T transform in collection)
      {
        float sqrDistance = Vector2.DistanceSquared(position, transform.Position);
        transforms.Add(new Tuple<T, float>(transform, sqrDistance));
      }

      transforms.Sort((Tuple<T, float> t1, Tuple<T, float> t2) => t1.Item2.CompareTo(t2.Item2));
      return transforms.GetRange(0, System.Math.Min(count, transforms.Count));
    }

    public List<Tuple<Building, float>> GetClosestBuildings(Vector2 position, int count = 1, bool excludeStations = false)
    {
      List<Tuple<Building, float>> transforms = new List<Tuple<Building, float>>();
      for (int i = 0; i < buildings.Count; i++)
      {
        float sqrDistance = Vector2.DistanceSquared(position, buildings[i].Position);
        if (excludeStations)
        {
          if (!(buildings[i] is Station))
            transforms.Add(new Tuple<Building, float>(buildings[i], sqrDistance));
        }
        else
        {
          transforms.Add(new Tuple<Building, float>(buildings[i], sqrDistance));
        }
      }

      transforms.Sort((Tuple<Building, float> t1, Tuple<Building, float> t2) => t1.Item2.CompareTo(t2.Item2));

      List<Tuple<Building, float>> output = new List<Tuple<Building, float>>();
      int availableBuildingCount = 0;
      for (int i = 0; i < transforms.Count; i++)
      {
        output.Add(transforms[i]);
        if (transforms[i].Item1.ConnectedBuildingCount < transforms[i].Item1.MaxConnectionCount)
        {
          availableBuildingCount++;
          if (availableBuildingCount >= count)
            break;
        }
      }

      return output;
    }

    public void Pause(bool pause)
    {
      Time.TimeScale = pause ? 0 : gameSpeed;
      paused = pause;
      if (pause)
        PauseMenu.Instance.Show();
      else
        PauseMenu.Instance.Hide();
    }
  }
}
