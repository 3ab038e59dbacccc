using System;
using System.Collections.Generic;
using RALRENOR.AI.Sim;
using UnityEngine;

namespace RALRENOR.AI {
    /// <summary>
    /// An AI action scored by battle sims: Calculate fills the bulk tester, whose best candidate
    /// gives the Weight, Card and Position.
    /// </summary>
    public abstract class BattleSimAction {
        protected readonly IGod m_god;
        protected readonly AITactics m_tactics;
        protected readonly float m_skillLevel;
        protected readonly BattleSimGameInfo m_battleSimInfo;
        protected readonly AITactics.BattleSimParam m_battleSimParam = new AITactics.BattleSimParam();
        protected readonly IObjectPool<TestEntity> m_entityPool = new DumbPool<TestEntity>(() => new TestEntity());
        protected readonly BattleSimBulkTester m_bulkTester;
        protected readonly Predicate<CardName> m_atReserveLimitPredicate;
        protected readonly Predicate<CardName> m_cantCastSpellPredicate;
        protected readonly IComparer<List<SimAction>> m_simActionComparer = Comparer<List<SimAction>>.Create(_compare);
        protected readonly Comparison<List<SimAction>> m_simActionComparison = _compare;
        private readonly EntityTargetPatcher m_targetPatcher = new EntityTargetPatcher();

        protected BattleSimAction(IGod god, AITactics tactics, float skillLevel) {
            m_god = god;
            m_tactics = tactics;
            m_skillLevel = skillLevel;
            m_battleSimInfo = tactics.Data.CommonData.BattleSimInfo;
            m_bulkTester = new BattleSimBulkTester(m_entityPool);
            // at the limit when the god has as many entities of the card's type as the limit allows
            m_atReserveLimitPredicate = card => {
                var info = m_battleSimInfo.GetEntityInfos(card);
                return tactics.GetEntities(god, info.EntityType).Count >= info.ReserveLimit;
            };
            m_cantCastSpellPredicate = card => m_battleSimInfo.GetEntityInfos(card).Cost > god.MagicPool;
        }

        public TacticsGameData TacticsData {
            get { return m_tactics.Data; }
        }

        public virtual float Weight {
            get { return m_bulkTester.BestWeight; }
        }

        // null while no candidate beats the sim without one
        public CardName? Card {
            get { return m_bulkTester.Best?.Actions[0].Card; }
        }

        public Vector3? Position {
            get { return m_bulkTester.Best?.Actions[0].Position; }
        }

        public abstract string DebugInfo { get; }

        /// <summary>
        /// Drops the last Calculate's choice, so that Weight, Card and Position tell of the next one only.
        /// </summary>
        public void ClearChoice() {
            m_bulkTester.ClearBest();
        }

        public abstract void Calculate();

        protected SimAction _createSimAction(CardName card, Vector3 pos, float time) {
            return new SimAction(card, pos, time);
        }

        /// <summary>
        /// Both gods' entities as they are now, each aimed at its live target's index.
        /// </summary>
        protected List<TestEntity> _createStartEntities() {
            var entities = new List<TestEntity>();
            m_targetPatcher.Reset();
            foreach (var god in new[] { m_god, m_god.GetOpponent() }) {
                foreach (var entity in m_tactics.GetEntities(god, EntityType.Any)) {
                    entity.CopyLive();
                    m_targetPatcher.AddEntity(god.GetGameGod, entity.Entity, entity);
                    entities.Add(entity);
                }
            }
            m_targetPatcher.PatchTargets();
            return entities;
        }

        private static int _compare(List<SimAction> a, List<SimAction> b) {
            int result = a.Count.CompareTo(b.Count);
            for (int i = 0; result == 0 && i < a.Count; ++i) {
                result = a[i].CompareTo(b[i]);
            }
            return result;
        }
    }
}
