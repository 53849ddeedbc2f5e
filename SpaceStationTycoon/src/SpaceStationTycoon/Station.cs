/*
 * A station building that the player can never destroy and that spins steadily. A main-base
 * station starts connected and owns a blinking warning indicator, which appears for three seconds
 * after the station takes damage. Any other station reports the "station" quest as complete on
 * each frame while it is connected to the base. ComputeBuildingConnections spreads a connection
 * status breadth-first through the building graph.
 */
using System;
using System.Collections.Generic;
using GameCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceStationTycoon
{
	class Station : Building
	{
		private readonly Indicator warningIndicator;
		private const float WARNING_COOLDOWN = 3f;
		private float warningTime = 0f;
		private bool warningActive = false;
		/// <summary>
		/// Only a main-base station creates warningIndicator; for any other station it stays null,
		/// which is why Destroy uses ?. on it.
		/// </summary>
		private readonly bool isMainBase;

		public override bool CanBeDestroyedByPlayer {
			get {
				return false;
			}
		}

		public Station(BuildingInfo buildingInfo, bool isMainBase = false)
			: base(buildingInfo)
		{
			this.isMainBase = isMainBase;

			MaxHealth = GameSettings.STATION_MAX_HEALTH;
			Health = MaxHealth;
			
			if (isMainBase)
			{
				IsConnectedToBase = true;
				warningIndicator = new Indicator(Scene.Assets.GetAsset<Texture2D>("warningIcon"), this)
				{
					blink = true,
					stayOnScreen = true,
					Size = new Vector2(32, 32)
				};
				warningIndicator.SetActive(false);
			}
		}

		public override void Awake()
		{
			base.Awake();

			// Set in Awake, which uses the station's Position: a 32x48 box shifted up by 12 units.
			bounds = new Bounds(Position, new Vector2(32, 48), new Vector2(0, -12));
		}

		public override void Update()
		{
			Rotation += GameCore.Time.DeltaTime;

			if (warningActive)
			{
				// While the warning is active, the indicator follows the station's viewport
				// position each frame.
				warningIndicator.Position = Camera.WorldToViewportPoint(Position);
				warningTime -= GameCore.Time.DeltaTime;
				if (warningTime <= 0f)
				{
					warningActive = false;
					warningIndicator.SetActive(false);
				}
			}

			if (IsConnectedToBase && !isMainBase)
			{
				// Called on every frame while this station is connected, not just once.
				QuestPanel.Instance.CompleteQuest("station");
			}

			base.Update();
		}

		protected override void OnReceiveDamage()
		{
			if (isMainBase)
			{
				warningIndicator.SetActive(true);
				// Each hit restarts the full three-second timer, so repeated damage keeps the
				// warning showing.
				warningTime = WARNING_COOLDOWN;
				warningActive = true;
			}
		}

		protected override BuildingInfoPanel CreateInfoPanel()
		{
			return new StationInfoPanel(this);
		}

		/// <summary>
		/// Breadth-first walk from root, or from this station if root is null, that sets
		/// IsConnectedToBase to status on every building it can reach through connectedBuildings
		/// keys. Passing false marks that whole reachable group as disconnected. The starting
		/// building is not added to visited, so a path back to it sets it a second time.
		/// </summary>
		public void ComputeBuildingConnections(Building root = null, bool status = true)
		{
			HashSet<Building> visited = new HashSet<Building>();
			Queue<Building> queue = new Queue<Building>();
			queue.Enqueue(root ?? this);
			while (queue.Count > 0)
			{
				var b = queue.Dequeue();
				b.IsConnectedToBase = status;
				foreach (var connectedBuilding in b.connectedBuildings)
				{
					if (visited.Contains(connectedBuilding.Key))
						continue;

					visited.Add(connectedBuilding.Key);
					queue.Enqueue(connectedBuilding.Key);
				}
			}
		}

		public override void Destroy(float delay = 0f)
		{
			// Null for stations that are not the main base.
			warningIndicator?.Destroy(delay);

			base.Destroy(delay);
		}
	}
}
