/*
 * Shows a fixed list of four quests under a "Quests:" heading at the right of the screen, and
 * exposes a static Instance so game code can mark quests done by key. CompleteQuest only sets a
 * flag; Update rewrites every quest's text, colour and position each frame from that flag.
 */
using GameCore;
using GameCore.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace SpaceStationTycoon
{
    class QuestPanel : RectTransform
    {
        public static QuestPanel Instance { get; private set; }
        readonly Dictionary<string, Quest> quests = new Dictionary<string, Quest>();

        public QuestPanel(Canvas canvas)
        {
            Instance = this;
            Parent = canvas;
            Pivot = new Vector2(1, 0);

            layout = (r) =>
            {
                r.Position = new Vector2(Screen.Width, 106);
            };

            Size = new Vector2(64, 64);

            var text = new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro"))
            {
                Parent = this,
                Pivot = new Vector2(1, 0),
                Alignment = Alignment.BottomRight,
                color = Palette.Creme,
                text = "Quests:",
                FontSize = 2
            };
            text.layout = (r) => r.Position = new Vector2(Screen.Width - 8, 68);

            // Keys passed to CompleteQuest must match these; BuildManager uses "miner" and
            // "missile launcher".
            quests.Add("miner", new Quest { description = "Build a MINER near an asteroid", text = CreateQuestText() });
            quests.Add("missile launcher", new Quest { description = "Build a MISSILE LAUNCHER", text = CreateQuestText() });
            quests.Add("station", new Quest { description = "Connect both STATIONS with nodes", text = CreateQuestText() });
            quests.Add("resources", new Quest { description = "Transfer all required RESOURCES", text = CreateQuestText() });
        }

        /// <summary>
        /// An unknown key makes the Dictionary indexer throw KeyNotFoundException; completing a
        /// quest a second time changes nothing further.
        /// </summary>
        public void CompleteQuest(string key){
            quests[key].done = true;
        }

        public override void Update()
        {
            var i = 0;
            foreach (var quest in quests.Values)
            {
                // Quests are stacked 20 units apart in the dictionary's enumeration order, 8 units
                // in from the panel's edge.
                quest.text.LocalPosition = new Vector2(-8, i * 20);

                if (quest.done)
                {
                    // Done quests get a "(DONE)" prefix and the grayed-out colour; the rest show
                    // plain creme text.
                    quest.text.text = "(DONE) " + quest.description;
                    quest.text.color = Palette.GrayedOut;
                }
                else
                {
                    quest.text.text = quest.description;
                    quest.text.color = Palette.Creme;
                }

                i++;
            }

            base.Update();
        }

        /// <summary>
        /// Every quest text shares the panel's font and right-aligned anchoring; Update fills in
        /// its string.
        /// </summary>
        private Text CreateQuestText()
        {
            return new Text(Scene.Assets.GetAsset<SpriteFont>("MatchupPro"))
            {
                Parent = this,
                Pivot = new Vector2(1, 0),
                Alignment = Alignment.BottomRight,
                color = Palette.Creme
            };
        }
    }

    /// <summary>
    /// Mutable record for one quest; done is the only field changed after creation.
    /// </summary>
    class Quest
    {
        public string description;
        public bool done;

        public Text text;
    }
}
