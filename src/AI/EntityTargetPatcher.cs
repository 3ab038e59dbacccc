using System.Collections.Generic;
using JetBrains.Annotations;
using RALRENOR.Entities;
using RALRENOR.Units;
using RALRENOR.Units.Goals;
using UnityEngine;

/// <summary>
/// Each Entity optionally has a target.
/// If it has one, store its index into the list, so we can use it when compiling TestEntities.
/// </summary>
namespace RALRENOR.AI {
    /// <summary>
    /// Maps live entities to per-seat indices so simulated entities can refer to their target by
    /// index.
    /// </summary>
    public class EntityTargetPatcher {
        // Set<Entity>, not set<TestEntity>, because not all runtimeEntities will have a runtimeTestEntity.
        private List<List<Entity>> m_entities;

        public EntityTargetPatcher() {
            m_entities = new List<List<Entity>>(2) {
                new List<Entity>(128), new List<Entity>(128),
            };
        }

        public void Reset() {
            foreach (var list in m_entities) {
                list.Clear();
            }

            m_entityMap.Clear();
            m_entityToIndex.Clear();
        }

        /// <param name="god">god who owns the entity</param>
        /// <param name="e">entity to be mapped</param>
        /// <param name="testEntity">associated test entity</param>
        public void AddEntity(
            [NotNull] God god,
            [NotNull] Entity e,
            [NotNull] TestEntity testEntity) {
            if (god == null) {
                throw new System.ArgumentNullException("god");
            }

            if (e == null) {
                throw new System.ArgumentNullException("e");
            }

            if (testEntity == null) {
                throw new System.ArgumentNullException("testEntity");
            }

            // The index is the entity's position in its seat's list; SeatNumber must be 0 or 1 for
            // the two lists.
            m_entityToIndex[e] = m_entities[god.SeatNumber].Count;
            m_entities[god.SeatNumber].Add(e);
            // Dictionary.Add throws on a duplicate entity; call Reset between builds.
            m_entityMap.Add(e, testEntity);
        }

        /// <summary>
        /// Call after every entity is added; targets added later or missing from the map get -1.
        /// </summary>
        public void PatchTargets() {
            foreach (var kvp in m_entityMap) {
                var e = kvp.Key;
                var testEntity = kvp.Value;

                var target = _getTarget(e);
                if (target != null && m_entityMap.ContainsKey(target)) {
                    // The index is within the target's own seat list, not the whole set.
                    testEntity.RuntimeData.TargetIdx = m_entityToIndex[target];
                } else {
                    testEntity.RuntimeData.TargetIdx = -1;
                }
            }
        }

        [CanBeNull]
        private static Entity _getTarget([NotNull] Entity e) {
            if (e == null) {
                throw new System.ArgumentNullException("e");
            }

            var unit = e as Unit;
            if (unit != null) {
                var goal = unit.GetGoalSelector().CurrentGoal as ITargetEntityGoal; // covers all sorts of things
                if (goal != null) {
                    return goal.Target;
                }
            }

            return null;
        }

        private Dictionary<Entity, TestEntity> m_entityMap = new Dictionary<Entity, TestEntity>();
        private Dictionary<Entity, int> m_entityToIndex = new Dictionary<Entity, int>(); // too lazy to instance search				
    }
}
