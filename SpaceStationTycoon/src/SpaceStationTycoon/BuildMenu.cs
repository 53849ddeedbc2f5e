/*
 * A menu of Build and Destroy buttons. Build opens a panel with one buy button per building type;
 * each buy button closes the panel and starts BuildManager's build mode for that type. Destroy
 * toggles BuildManager's destroy mode. Update keeps the Destroy label in sync and closes the panel
 * on any click outside it and the Build button. The constructor reads GameManager.Instance and the
 * handlers use BuildManager.Instance, so both must exist by then.
 */
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace SpaceStationTycoon
{
    class BuildMenu : RectTransform
    {
        private readonly LayoutGroup buildMenu;
        private readonly BuildMenuButton buildButton, destroyButton;

        private readonly Image selectionPanelBuild;
        private readonly LayoutGroup selectionPanelLayoutGroupBuild;

        private readonly BuyButton buyButtonMiner, buyButtonNode, buyButtonMissileLauncher;

        public BuildMenu(Canvas canvas)
        {
            Parent = canvas;

            var panelSliced = Scene.Assets.GetAsset<SlicedTexture>("panelSliced");
            var panelHighlightBlueSliced = Scene.Assets.GetAsset<SlicedTexture>("panelHighlightBlueSliced");
            var hammerIcon = Scene.Assets.GetAsset<Texture2D>("hammerIcon");
            var swordIcon = Scene.Assets.GetAsset<Texture2D>("swordIcon");
            var shieldIcon = Scene.Assets.GetAsset<Texture2D>("shieldIcon");
            var nodeIcon = Scene.Assets.GetAsset<Texture2D>("nodeIcon");
            var matchupProFont = Scene.Assets.GetAsset<SpriteFont>("MatchupPro");
            var efforts = Scene.Assets.GetAsset<SpriteFont>("Efforts");
            var miner = Scene.Assets.GetAsset<TiledTexture>("miner_01");
            var node = Scene.Assets.GetAsset<TiledTexture>("node_01");
            var weaponBase = Scene.Assets.GetAsset<TiledTexture>("weapon_base_01");

            buildMenu = new LayoutGroup
            {
                Parent = this,
                spacing = 5f,
                alignment = Alignment.TopLeft,
                Size = new Vector2(64, 48),
                Pivot = new Vector2(0, 1),
            };

            // Positioned from Screen.Height each time layout runs, so the group stays 8 units in
            // from that screen corner.
            buildMenu.layout = (r) =>
            {
                r.Position = new Vector2(8, Screen.Height - 8);
            };

            // build menu
            buildButton = new BuildMenuButton(panelSliced,
                                        hammerIcon,
                                        matchupProFont,
                                        "Build")
            {
                Parent = buildMenu,
                Size = new Vector2(168, 46),
                Pivot = new Vector2(.5f, .5f)
            };

            // Starts as "(OFF)", but Update rewrites this label every frame.
            destroyButton = new BuildMenuButton(panelSliced,
                                              nodeIcon,
                                              matchupProFont,
                                              "Destroy (OFF)")
            {
                Parent = buildMenu,
                Size = new Vector2(168, 46),
                Pivot = new Vector2(.5f, .5f)
            };

            buildButton.Click += BuildButton_Click;
            destroyButton.Click += DestroyButton_Click;

            // The panel is parented to the canvas rather than to this menu, so its own layout has
            // to position it.
            selectionPanelBuild = new Image(panelSliced)
            {
                Parent = canvas,
                Pivot = new Vector2(0, 1),
            };

            selectionPanelBuild.layout = (r) =>
            {
                // buildButton's pivot is its centre, so subtracting half its size moves to its
                // corner, and the extra 5 leaves a gap. The height is the list's inferred height
                // plus 10, matching the 5-unit inset on each side. This lambda reads
                // selectionPanelLayoutGroupBuild when it runs, so layout must not run before that
                // field is assigned below.
                r.Position = (buildButton.Position) + new Vector2(
                    (-buildButton.Size.X / 2), (-buildButton.Size.Y / 2) - 5);
                r.Size = new Vector2(596, selectionPanelLayoutGroupBuild.InferredSize.Y + 10);
            };

            selectionPanelLayoutGroupBuild = new LayoutGroup
            {
                Parent = selectionPanelBuild,
                spacing = 5f,
                orientation = LayoutGroup.Orientation.Vertical,
                alignment = Alignment.TopLeft,
                Pivot = new Vector2(0, 1),
                Size = new Vector2(586, 298),
            };

            selectionPanelLayoutGroupBuild.layout = (r) =>
            {
                r.LocalPosition = new Vector2(5, -5);
            };

            // The "(1)", "(2)" and "(3)" labels match the number keys BuildManager.Update handles
            // for the same types; each button fills the list's width at 96 units tall.
            buyButtonNode = new BuyButton(panelSliced, matchupProFont, efforts, GameManager.Instance.buildingInfo[BuildingType.Node], "(1)", 2f)
            {
                Parent = selectionPanelLayoutGroupBuild,
                Pivot = new Vector2(0, 1),
                layout = (r) => r.Size = new Vector2(r.Parent.Size.X, 96)
            };
            // Picking a type closes the panel before entering build mode.
            buyButtonNode.Click += (object s, ClickEventArgs e) =>
            {
                DisableAllSelectionPanels();
                BuildManager.Instance.EnableBuildMode(GameManager.Instance.buildingInfo[BuildingType.Node]);
            };

            buyButtonMiner = new BuyButton(panelSliced, matchupProFont, efforts, GameManager.Instance.buildingInfo[BuildingType.Miner], "(2)", 1.8f)
            {
                Parent = selectionPanelLayoutGroupBuild,
                Pivot = new Vector2(0, 1),
                layout = (r) => r.Size = new Vector2(r.Parent.Size.X, 96)
            };
            buyButtonMiner.Click += (object s, ClickEventArgs e) =>
            {
                DisableAllSelectionPanels();
                BuildManager.Instance.EnableBuildMode(GameManager.Instance.buildingInfo[BuildingType.Miner]);
            };

            buyButtonMissileLauncher = new BuyButton(panelSliced, matchupProFont, efforts, GameManager.Instance.buildingInfo[BuildingType.MissileLauncher], "(3)", 2f)
            {
                Parent = selectionPanelLayoutGroupBuild,
                Pivot = new Vector2(0, 1),
                layout = (r) => r.Size = new Vector2(r.Parent.Size.X, 96)
            };
            buyButtonMissileLauncher.Click += (object s, ClickEventArgs e) =>
            {
                DisableAllSelectionPanels();
                BuildManager.Instance.EnableBuildMode(GameManager.Instance.buildingInfo[BuildingType.MissileLauncher]);
            };

            // The panel starts hidden until Build is clicked.
            DisableAllSelectionPanels();
        }

        public override void Update()
        {
            // The label follows the current destroy mode every frame, including changes made
            // through Q or right-click in BuildManager.
            destroyButton.Text = "Destroy " + (BuildManager.Instance.IsDestroyModeActive ? "ON" : "OFF");

            // Any left or right click outside both the panel and the Build button closes the
            // panel; the Build button is left out so its own Click handler decides whether to
            // toggle it.
            if (Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(0))
            {
                if (!selectionPanelBuild.GetRectangle().Contains(Input.MousePosition))
                {
                    if (!buildButton.GetRectangle().Contains(Input.MousePosition))
                    {
                        selectionPanelBuild.SetActive(false);
                    }
                }
            }

            base.Update();
        }

        /// <summary>
        /// Always leaves build mode, then flips destroy mode.
        /// </summary>
        private void DestroyButton_Click(object sender, ClickEventArgs e)
        {
            DisableAllSelectionPanels();
            BuildManager.Instance.DisableBuildMode();
            if (!BuildManager.Instance.IsDestroyModeActive)
            {
                BuildManager.Instance.EnableDestroyMode();
            }else{
                BuildManager.Instance.DisableDestroyMode();
            }
        }

        /// <summary>
        /// A second click closes an open panel; opening it also turns off destroy mode.
        /// </summary>
        private void BuildButton_Click(object sender, ClickEventArgs e)
        {
            if (selectionPanelBuild.ActiveInScene)
            {
                selectionPanelBuild.SetActive(false);
                return;
            }

            DisableAllSelectionPanels();
            selectionPanelBuild.SetActive(true);

            BuildManager.Instance.DisableDestroyMode();
        }

        /// <summary>
        /// Hides the build panel; called at start-up, by Destroy and before each buy action.
        /// </summary>
        private void DisableAllSelectionPanels()
        {
            selectionPanelBuild.SetActive(false);
        }
    }
}
