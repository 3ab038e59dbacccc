/*
 * Holds the AI's tuning values: defense weights, timing and ranges, per-action minimum skill
 * levels, brain options, sim timing and, through CommonData, the per-card sim info that card and
 * stats lookups go through.
 */
using System.Collections.Generic;
using RALRENOR.Units.Data;
using UnityEngine;

namespace RALRENOR.AI {
    /// <summary>
    /// The AI's tuning asset; shipped as AI/Data/TacticsGameData.json.
    /// </summary>
    public class TacticsGameData : ScriptableObject {
        public float WeightDefenseMin;
        public float WeightDefenseMult = 1f;
        public float SpawnDuration;
        public float ThinkInterval = 1f;
        public float MenaceRange;
        public float InFrontTowerDist;
        public float JitterRange;
        // an action is disabled below its minimum skill level
        public Dictionary<ActionType, float> ActionMinSkill = new Dictionary<ActionType, float>();
        public BrainOptionsData BrainOptions = new BrainOptionsData();
        public BattleSimDataSet BattleSimData = new BattleSimDataSet();
        public CommonDataSet CommonData = new CommonDataSet();

        public class BrainOptionsData {
            public bool DisableDefense;
        }

        public class BattleSimDataSet {
            public float DefSimTime;
            public float StepTime;
        }

        public class CommonDataSet {
            public BattleSimGameInfo BattleSimInfo = new BattleSimGameInfo();
        }

        /// <summary>
        /// An action with no entry is never disabled; with a minimum of 0.5, skill 0.3 disables it
        /// and skill 0.5 does not, since the comparison is strict.
        /// </summary>
        public bool IsActionDisabled(ActionType action, float skillLevel) {
            float minSkill;
            return ActionMinSkill.TryGetValue(action, out minSkill) && skillLevel < minSkill;
        }

        public UnitBattleStats GetBattleStats(CardName card) {
            // A card missing from the sim info makes GetEntityInfos return null, and reading Stats
            // then throws.
            return CommonData.BattleSimInfo.GetEntityInfos(card).Stats;
        }
    }

    public enum ActionType {
        DefFromWizardByArcher
    }

    public class BattleSimGameInfo {
        public List<BattleSimEntityInfo> Cards = new List<BattleSimEntityInfo>();

        public BattleSimEntityInfo GetEntityInfos(CardName card) {
            // Find returns the first entry for the card, so a duplicate later in the list is never
            // used, and null when there is none.
            return Cards.Find(c => c.Card == card);
        }
    }

    public class BattleSimEntityInfo {
        public enum CardRole {
            Melee,
            Ranged,
            Spell
        }

        public CardName Card;
        public CardRole Type;
        public EntityType EntityType;
        public float Cost;
        public UnitBattleStats Stats = new UnitBattleStats();
        /// <summary>
        /// BattleSim spawns one entity per action regardless of this value.
        /// </summary>
        public int NumPerCast = 1;
        public bool EngageAlongGround;
        public int ReserveLimit;
    }
}
