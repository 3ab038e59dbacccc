using System.Collections.Generic;
using System.Linq;
using RALRENOR.Pathfinding;
using UnityEngine;

namespace RALRENOR.AI {
    /// <summary>
    /// A god played by the AI: every ThinkInterval of its tactics data it calculates its actions and
    /// logs the one of highest weight this think, or none when no action has a weight above zero.
    /// </summary>
    public class AIPlayer : God {
        public List<ChooserWidgetElementData> Cards = new List<ChooserWidgetElementData>();
        public TacticsGameData TacticsData;
        public float SkillLevel = 1f;
        public AIMap Map = new AIMap();

        private float m_nextThinkTime;

        public AITactics Tactics { get; private set; }
        public BattleSimAction BestAction { get; private set; }

        public override bool IsAI() {
            return true;
        }

        public void Start() {
            Tactics = new AITactics(GodMapper.Instance.GetIGod(this), TacticsData, Map, new RegionGroundTester(), SkillLevel);
        }

        public new void Update() {
            base.Update();
            if (Time.time < m_nextThinkTime) {
                return;
            }
            m_nextThinkTime = Time.time + TacticsData.ThinkInterval;

            Tactics.Actions.ForEach(a => a.ClearChoice());
            Tactics.CalculateActions();
            BestAction = Tactics.Actions.Where(a => a.Weight > 0).OrderByDescending(a => a.Weight).FirstOrDefault();
            Debug.Log(GodIDString + " AI: " + (BestAction == null ? "none" : BestAction.DebugInfo + " at " + BestAction.Position + ", weight " + BestAction.Weight));
        }
    }
}
