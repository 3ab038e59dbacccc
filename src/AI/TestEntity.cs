using RALRENOR.Entities;
using RALRENOR.Pathfinding;
using RALRENOR.Units;
using RALRENOR.Units.Data;
using UnityEngine;

namespace RALRENOR.AI {
    /// <summary>
    /// A simulated entity, copied from a live one or spawned by a sim action.
    /// </summary>
    public class TestEntity {
        public struct EntityRuntimeData {
            // index of the target in its seat's entity list, -1 for none
            public int TargetIdx;
            public float NextAttackTime;
        }

        public Entity Entity;
        public IGod God;
        public EntityType Type;
        public Vector3 Position;
        public float Health;
        // null for entities that don't attack
        public UnitBattleStats AttackBattleStats;
        public IPathfinder Pathfinder;
        public EntityRuntimeData RuntimeData;

        public static TestEntity Create(Entity e, IGod god, IPathfinder pathfinder) {
            var entity = new TestEntity { Entity = e, God = god, Type = e.GetEntityType() };
            entity.Pathfinder = pathfinder ?? new DumbPathfinder(entity);
            entity.CopyLive();
            return entity;
        }

        /// <summary>
        /// Copies the live entity's current position, health and stats.
        /// </summary>
        public void CopyLive() {
            Position = Entity.GetPos();
            Health = Entity.Health;
            var unit = Entity as Unit;
            AttackBattleStats = unit != null ? unit.CurrentBattleStats : null;
        }

        public TestEntity CopyFrom(TestEntity other) {
            Entity = other.Entity;
            God = other.God;
            Type = other.Type;
            Position = other.Position;
            Health = other.Health;
            AttackBattleStats = other.AttackBattleStats;
            Pathfinder = other.Pathfinder;
            RuntimeData = other.RuntimeData;
            return this;
        }

        public Vector3 GetPos() {
            return Position;
        }
    }
}
