using System.Collections.Generic;
using RALRENOR.AI.Sim;
using UnityEngine;

namespace RALRENOR.AI {
    /// <summary>
    /// Runs one sim per candidate; the best candidate keeps the most more of the god's tower health
    /// than the sim without any, and that gain is its weight.
    /// </summary>
    public class BattleSimBulkTester {
        private readonly IObjectPool<TestEntity> m_entityPool;
        private AITactics.BattleSimParam m_param;

        // the candidates, with each one's tower health after its sim
        public List<AITactics.BattleSimStats> DebugStats = new List<AITactics.BattleSimStats>();
        public AITactics.BattleSimStats Best { get; private set; }
        public float BestWeight { get; private set; }

        public BattleSimBulkTester(IObjectPool<TestEntity> entityPool) {
            m_entityPool = entityPool;
        }

        public void Reset(AITactics.BattleSimParam param) {
            m_param = param;
            DebugStats.Clear();
            ClearBest();
        }

        // drops the last run's best; its candidates stay in DebugStats
        public void ClearBest() {
            Best = null;
            BestWeight = 0;
        }

        public void Add(CardName card, Vector3 pos, float time) {
            Add(new SimAction(card, pos, time));
        }

        public void Add(SimAction action) {
            var actions = AICache.SimActionListPool.GetObject();
            actions.Add(action);
            Add(actions);
        }

        public void Add(List<SimAction> actions) {
            var testCase = AICache.SimTestCasePool.GetObject();
            testCase.Reset();
            testCase.Actions.AddRange(actions);
            DebugStats.Add(testCase);
        }

        public void Run(string name, float skillLevel) {
            float baseline = new BattleSim(m_param, null, null, m_entityPool).Run();
            foreach (var testCase in DebugStats) {
                testCase.TowerHealth = new BattleSim(m_param, testCase.Actions, null, m_entityPool).Run();
                if (testCase.TowerHealth - baseline > BestWeight) {
                    BestWeight = testCase.TowerHealth - baseline;
                    Best = testCase;
                }
            }
        }
    }
}
