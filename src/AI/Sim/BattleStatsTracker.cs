/*
 * Records one sim run as BattleSim reports it: damage summed per attacker-victim pair, the first
 * in-range and first attack time per pair, and one position per entity per reported step. The Get
 * methods read these back afterwards; Reset clears them so a pooled tracker can serve another run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RALRENOR.AI.Sim {
    /// <summary>
    /// What one sim did: damage by attacker and victim, first in-range and first attack times, and
    /// each entity's position at every step.
    /// </summary>
    public class BattleStatsTracker {
        /// <summary>
        /// BattleSim sets this at the start of Run; GetEntityPosAtTime divides by it.
        /// </summary>
        public float StepTime;

        private Dictionary<(TestEntity, TestEntity), float> m_damage = new Dictionary<(TestEntity, TestEntity), float>();
        private Dictionary<(TestEntity, TestEntity), float> m_inRangeTime = new Dictionary<(TestEntity, TestEntity), float>();
        private Dictionary<(TestEntity, TestEntity), float> m_attackTime = new Dictionary<(TestEntity, TestEntity), float>();
        private Dictionary<TestEntity, List<Vector3>> m_positions = new Dictionary<TestEntity, List<Vector3>>();

        public void Reset() {
            m_damage.Clear();
            m_inRangeTime.Clear();
            m_attackTime.Clear();
            m_positions.Clear();
        }

        public void AddPosition(TestEntity entity) {
            List<Vector3> positions;
            if (!m_positions.TryGetValue(entity, out positions)) {
                m_positions[entity] = positions = new List<Vector3>();
            }
            positions.Add(entity.Position);
        }

        public void InRange(TestEntity attacker, TestEntity victim, float time) {
            // TryAdd keeps only the first time a pair was in range; later calls leave it as it is.
            m_inRangeTime.TryAdd((attacker, victim), time);
        }

        public void Attack(TestEntity attacker, TestEntity victim, float damage, float time) {
            m_attackTime.TryAdd((attacker, victim), time);
            float total;
            // For a new pair TryGetValue leaves total at 0, so the first hit stores just its
            // damage.
            m_damage.TryGetValue((attacker, victim), out total);
            m_damage[(attacker, victim)] = total + damage;
        }

        /// <summary>
        /// The god's tower that took the most damage; null when none was damaged.
        /// </summary>
        public TestEntity GetMostDamagedTower(IGod god) {
            // Damage is summed per tower over all attackers before ordering; FirstOrDefault gives
            // null when none of the god's towers took damage.
            return m_damage.Where(kvp => kvp.Key.Item2.God == god && (kvp.Key.Item2.Type & EntityType.Tower) != 0)
                .GroupBy(kvp => kvp.Key.Item2)
                .OrderByDescending(g => g.Sum(kvp => kvp.Value))
                .Select(g => g.Key).FirstOrDefault();
        }

        public TestEntity WhoDamagedMost(TestEntity victim) {
            // Ranks single attacker-victim totals; First throws if the victim was never damaged.
            return m_damage.Where(kvp => kvp.Key.Item2 == victim).OrderByDescending(kvp => kvp.Value).First().Key.Item1;
        }

        public float GetTimeOfInRange(TestEntity attacker, TestEntity victim) {
            // Throws KeyNotFoundException if the pair was never in range; the first-attack getter
            // below does the same for a pair that never attacked.
            return m_inRangeTime[(attacker, victim)];
        }

        public float GetTimeOfFirstAttack(TestEntity attacker, TestEntity victim) {
            return m_attackTime[(attacker, victim)];
        }

        public Vector3 GetEntityPosAtTime(TestEntity entity, float time) {
            var positions = m_positions[entity];
            // The index is time / StepTime truncated, then clamped to the recorded positions: with
            // StepTime 0.25, time 0.6 gives index 2, and a time past the end gives the last
            // position.
            return positions[Mathf.Max(0, Mathf.Min((int)(time / StepTime), positions.Count - 1))];
        }
    }
}
