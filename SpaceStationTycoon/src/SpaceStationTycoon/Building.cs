/*
 * Defines the abstract base for placed station structures: it keeps a map from each linked
 * building to the Line2D drawn between them, and tracks whether this building is linked to the
 * base. Connect records a link on both sides, and both maps hold the same Line2D object. Each
 * frame, Update handles a click in one of two ways: in destroy mode it refunds half the cost and
 * destroys the building; otherwise it opens an info panel. Update also heals the building while it
 * is linked to the base and recolours its lines. Destroy calls stationA.ComputeBuildingConnections
 * with this building before its links are removed, and with null afterwards. Subclasses hook into
 * OnConnectionChanged and CreateInfoPanel.
 */
using GameCore;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SpaceStationTycoon
{
    internal abstract class Building : Entity
    {
        /// <summary>
        /// Raised only when IsConnectedToBase actually changes, and it carries the new value.
        /// </summary>
        public delegate void ConnectionChangedEventHandler(bool isConnected);
        public event ConnectionChangedEventHandler ConnectionChanged;

        /// <summary>
        /// Keyed by neighbour, and both ends store the same Line2D instance. Destroying that
        /// instance from either side therefore removes the one drawn line.
        /// </summary>
        public Dictionary<Building, Line2D> connectedBuildings = new Dictionary<Building, Line2D>();
        public virtual bool CanBeDestroyedByPlayer => true;
        public int ConnectedBuildingCount => connectedBuildings.Count;
        public int MaxConnectionCount => buildingInfo.maxConnections;
        public string Name => buildingInfo.name;
        /// <summary>
        /// The setter notifies first OnConnectionChanged and then the event, and both run before
        /// the field is stored. Code that reads IsConnectedToBase during notification still sees
        /// the old value; the new one comes only as the argument.
        /// </summary>
        public bool IsConnectedToBase
        {
            get => isConnectedToBase;
            set
            {
                if (isConnectedToBase != value)
                {
                    OnConnectionChanged(value);
                    ConnectionChanged?.Invoke(value);
                }

                isConnectedToBase = value;
            }
        }

        private readonly BuildingInfo buildingInfo;
        protected Bounds bounds;
        private bool isConnectedToBase = false;

        protected Building(BuildingInfo buildingInfo) : base(buildingInfo.modelTexture)
        {
            this.buildingInfo = buildingInfo;
        }
        
        public override void Awake()
        {
            // The 32 by 32 click box is built from Position at Awake time, and nothing in this
            // class updates it afterwards.
            bounds = new Bounds(Position, new Vector2(32, 32), Vector2.Zero);
            base.Awake();
        }

        public bool Connect(Building building)
        {
            // Refused if this side is full or already linked. The other side must either already
            // list this building (the callback case) or still have a free slot. For example, when
            // A has a maximum of 2 and already holds 2 links, it refuses.
            if (building != null && connectedBuildings.Count < MaxConnectionCount && !connectedBuildings.ContainsKey(building) &&
                (building.connectedBuildings.ContainsKey(this) || building.ConnectedBuildingCount < building.MaxConnectionCount))
            {
                // The side that starts the link creates the line. When the partner calls back, it
                // reuses the line that side already stored.
                if (!building.connectedBuildings.ContainsKey(this))
                {
                    Line2D line = new Line2D { start = Position, end = building.Position, color = Palette.LightGray, thickness = 3 };
                    connectedBuildings.Add(building, line);
                }
                else
                {
                    connectedBuildings.Add(building, building.connectedBuildings[this]);
                }

                // Trace of A.Connect(B): A adds B, then calls B.Connect(A). B passes because A
                // already lists B, so B adds A with A's line and calls A.Connect(B). That last
                // call fails because A already contains B, which ends the recursion after one
                // bounce.
                building.Connect(this);
                return true;
            }

            return false;
        }

        protected virtual void OnConnectionChanged(bool isConnected)
        {

        }

        public override void Update()
        {
            // A destroy-mode click takes priority, so the info panel never opens for a building
            // that is removed in the same frame.
            if (BuildManager.Instance.IsDestroyModeActive && CanBeDestroyedByPlayer && Input.GetMouseButtonDown(0) &&
                bounds.Contains(Camera.ViewportToWorldPoint(Input.MousePosition)))
            {
                // The refund is half the building cost; for a cost of 50, the player gains 25 and
                // sees "+25".
                Player.Instance.Resources += (buildingInfo.cost / 2);
                ParticleText floatingText = new ParticleText(Scene.Assets.GetAsset<SpriteFont>("Efforts"), Position);
                floatingText.color = Palette.LightBlue;
                floatingText.text = $"+{buildingInfo.cost / 2}";
                Destroy();
            }
            else if (Input.GetMouseButtonDown(0) && bounds.Contains(Camera.ViewportToWorldPoint(Input.MousePosition)) &&
                     !Scene.canvas.IsMouseOverUI() && GameManager.Instance.state != GameManager.GameState.GameOver)
            {
                CreateInfoPanel().Position = Camera.WorldToViewportPoint(Position);
            }

            if (IsConnectedToBase)
            {
                // Scaled by DeltaTime, so BUILDING_HEAL_AMOUNT acts as a rate per second.
                Health += GameSettings.BUILDING_HEAL_AMOUNT * Time.DeltaTime;
            }

            foreach (KeyValuePair<Building, Line2D> pair in connectedBuildings)
            {
                // Each end recolours the shared lines every frame, so when two ends disagree about
                // the base link, the end updated last decides the colour.
                pair.Value.color = IsConnectedToBase ? Palette.LightGray : Palette.EvenDarkerRed;
            }

            base.Update();
        }

        protected virtual BuildingInfoPanel CreateInfoPanel()
        {
            return new BuildingInfoPanel(this);
        }

        public override void Destroy(float delay = 0f)
        {
            // Called before the links are removed, while the neighbour maps still reference this
            // building.
            GameManager.Instance.stationA.ComputeBuildingConnections(this, false);
            ParticleSystemPresets.CreateDestroyBuildingEffect(Position);

            GameManager.Instance.buildings.Remove(this);
            // Removes this building from each neighbour's map; its own map is left as it is.
            foreach (KeyValuePair<Building, Line2D> pair in connectedBuildings)
            {
                pair.Value.Destroy();
                pair.Key.connectedBuildings.Remove(this);
            }
            // Called again with null once every link is gone.
            GameManager.Instance.stationA.ComputeBuildingConnections(null, true);

            new AudioSource(Scene.Assets.GetAsset<SoundEffect>("explosion_02"), 0.25f * AudioManager.EffectVolume, Random.Range(0f, 1f)) { Position = Position };
            base.Destroy(delay);
        }

        protected Indicator CreateConnectionIndicator()
        {
            // The icon sits 28 units above the building and stays on screen.
            Indicator indicator = new Indicator(Scene.Assets.GetAsset<Texture2D>("disconnectedIcon"), this, new Vector2(0f, -28f)) {
                Position = Camera.WorldToViewportPoint(Position),
                blink = true, stayOnScreen = true, blinkOffScreen = false, Size = new Vector2(32, 32)
            };

            // Visible only if the building is unlinked when the indicator is created; this class
            // never changes its visibility afterwards.
            indicator.SetActive(!IsConnectedToBase);
            return indicator;
        }

        public override void OnDrawGizmos()
        {
            // The red bar shrinks as links fill up: 25 * (1 - count / max), so 1 link of 4 gives
            // 18.75, and a full building gives 0.
            Gizmos.DrawLine(Position, Position - Vector2.UnitY * 25 * (1f - ConnectedBuildingCount / (float)MaxConnectionCount), 
                Microsoft.Xna.Framework.Color.Red, 7);
            Gizmos.DrawLine(Position, Position - Vector2.UnitY * 25, Microsoft.Xna.Framework.Color.Yellow);

            Gizmos.DrawText(Position, IsConnectedToBase ? "connected: true" : "connected: false");
            Gizmos.DrawText(Position + new Vector2(0, 8f), $"health: {Health}");
            bounds.OnDrawGizmos();
            base.OnDrawGizmos();
        }
    }
}
