/*
 * Runs a fixed-step fight between two seats and reports how much tower health the sim god keeps.
 * The constructor copies the start entities from a pool into per-seat lists; Run then, each step,
 * spawns the actions due in that step and lets every living entity of seat 0, then seat 1, move
 * toward or strike its target. An optional BattleStatsTracker records positions, first in-range
 * times and damage along the way. TowerHealth after Run is the result the caller weighs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RALRENOR.AI.Sim {
    /// <summary>
    /// Plain stand-in for the game's battle simulation (which is not rebuilt here): fixed steps;
    /// each entity goes straight for its target (RuntimeData.TargetIdx in the other seat's list
    /// first, else the nearest enemy) and hits it in range at its attack rate; each action spawns
    /// one entity of its card, at its time, for the sim's god.
    /// </summary>
    public class BattleSim {
        private readonly AITactics.BattleSimParam m_param;
        private readonly List<SimAction> m_actions;
        private readonly BattleStatsTracker m_stats;
        // per seat: the start entities in start order, then the spawned ones
        private readonly List<TestEntity>[] m_seats = { new List<TestEntity>(), new List<TestEntity>() };

        /// <summary>
        /// Seat numbers index the two seat lists, so a start entity whose seat is not 0 or 1 throws
        /// here.
        /// </summary>
        public BattleSim(AITactics.BattleSimParam param, List<SimAction> actions, BattleStatsTracker stats, IObjectPool<TestEntity> entityPool) {
            m_param = param;
            m_actions = actions;
            m_stats = stats;
            foreach (var entity in param.StartEntities) {
                m_seats[entity.God.SeatNumber].Add(entityPool.GetObject().CopyFrom(entity));
            }
        }

        /// <summary>
        /// The remaining health of the sim god's towers.
        /// </summary>
        public float TowerHealth {
            // Counts only the sim god's towers with health above zero, so towers driven below zero
            // add nothing.
            get {
                float health = 0;
                foreach (var entity in m_seats[m_param.God.SeatNumber]) {
                    if ((entity.Type & EntityType.Tower) != 0 && entity.Health > 0) {
                        health += entity.Health;
                    }
                }
                return health;
            }
        }

        public float Run() {
            float step = m_param.GameInfo.StepTime;
            if (m_stats != null) {
                m_stats.StepTime = step;
            }

            // Example: SimTime 1 and step 0.25 run steps at 0, 0.25, 0.5 and 0.75.
            for (float time = 0; time < m_param.SimTime; time += step) {
                if (m_actions != null) {
                    foreach (var action in m_actions) {
                        // An action spawns in the step whose window (time - step, time] holds its
                        // time: at 0 it spawns in the first step, at 0.3 with step 0.25 at 0.5,
                        // and times at or past SimTime never spawn.
                        if (action.Time <= time && action.Time > time - step) {
                            _spawn(action);
                        }
                    }
                }

                // Spawning is finished before these loops, so no list grows while being iterated;
                // seat 0 acts first, so an entity it kills in a step does not act in that step.
                for (int seat = 0; seat < 2; ++seat) {
                    foreach (var entity in m_seats[seat]) {
                        if (entity.Health > 0) {
                            _step(entity, m_seats[1 - seat], time, step);
                        }
                    }
                }
            }
            return TowerHealth;
        }

        private void _spawn(SimAction action) {
            var info = m_param.GameInfo.BattleSimInfo.GetEntityInfos(action.Card);
            var entity = new TestEntity {
                God = m_param.God,
                Type = info.EntityType,
                Position = action.Position,
                Health = info.Stats.MaxHealth,
                AttackBattleStats = info.Stats
            };
            // A TargetIdx of -1 makes the spawned entity always pick the nearest living enemy.
            entity.RuntimeData.TargetIdx = -1;
            entity.RuntimeData.NextAttackTime = action.Time + info.Stats.TimeToFirstAttack;
            m_seats[m_param.God.SeatNumber].Add(entity);
        }

        private void _step(TestEntity entity, List<TestEntity> enemies, float time, float step) {
            if (m_stats != null) {
                m_stats.AddPosition(entity);
            }

            var stats = entity.AttackBattleStats;
            // An entity without attack stats gets no target and only has its position recorded.
            var target = stats != null ? _getTarget(entity, enemies) : null;
            if (target == null) {
                return;
            }

            if (Vector3.Distance(entity.Position, target.Position) > stats.UnitAttackMaxRange) {
                entity.Position = Vector3.MoveTowards(entity.Position, target.Position, stats.MaxSpeed * step);
                // Each step out of range restarts the first-attack delay from the current time, so
                // it counts only from the step the entity is in range.
                entity.RuntimeData.NextAttackTime = time + stats.TimeToFirstAttack;
                return;
            }

            if (m_stats != null) {
                m_stats.InRange(entity, target, time);
            }
            // Example: arriving in range at 2.0 with NextAttackTime 2.5 and step 0.25, the first
            // hit lands at 2.5 and the next waits TimeBetweenAttacks.
            if (time >= entity.RuntimeData.NextAttackTime) {
                target.Health -= stats.Damage;
                entity.RuntimeData.NextAttackTime = time + stats.TimeBetweenAttacks;
                if (m_stats != null) {
                    m_stats.Attack(entity, target, stats.Damage, time);
                }
            }
        }

        private static TestEntity _getTarget(TestEntity entity, List<TestEntity> enemies) {
            int idx = entity.RuntimeData.TargetIdx;
            // TargetIdx indexes the enemy seat's list; an index outside it or a dead target falls
            // back to the nearest living enemy.
            if (idx >= 0 && idx < enemies.Count && enemies[idx].Health > 0) {
                return enemies[idx];
            }

            TestEntity nearest = null;
            foreach (var enemy in enemies) {
                // The comparison is strict, so on a tie the enemy earlier in the list stays
                // chosen.
                if (enemy.Health > 0 && (nearest == null || Vector3.Distance(entity.Position, enemy.Position) < Vector3.Distance(entity.Position, nearest.Position))) {
                    nearest = enemy;
                }
            }
            return nearest;
        }
    }
}
