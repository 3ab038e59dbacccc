/*
 * Shared base for unit goals. The constructor accepts only unit owners and looks up the unit's
 * movement formation, and Begin and End keep a GoalContext so an attacking goal can pass its state
 * on. The dead-unit check in CanBegin and CanStillBeUsed is lifted only for goals created with
 * canRunWhenDead. The class also holds the attack helpers the goals share: target validation,
 * direct hits, splash hits with victim caps and cones, and claiming an attack slot on the target.
 * SetFormationType chooses between the formation's preferred and fallback navmesh agent types for
 * a route.
 */
using System;
using System.Dynamic;
using RALRENOR.Entities;
using RALRENOR.Entities.AI;
using RALRENOR.Pathfinding;
using RALRENOR.Units.Data;
using RALRENOR.Units.Renderers;
using UnityEngine;
using UnityEngine.AI;

namespace RALRENOR.Units.Goals
{
    public abstract class BaseUnitGoal : Goal
    {
        private bool m_canRunWhenDead;
        /// <summary>
        /// Copied in Begin; End records in it whether this goal attacks.
        /// </summary>
        protected GoalContext m_context;
        protected bool m_canFollow;
        protected bool m_canLeapAt;
        private const float MAX_ALLOWED_DISTANCE_TO_PATH = 0.1f;
        protected bool m_attackingGoal;

        protected Formation m_unitFormation;
        protected Unit m_unit;

        private static int s_walkHash;

        static BaseUnitGoal()
        {
            s_walkHash = 765711723;
        }

        protected BaseUnitGoal(Entity owner, bool canRunWhenDead) : base(owner)
        {
            if (!owner.IsA(EntityType.Unit))
            {
                throw new System.Exception("This goal can only be used by units");
            }
            m_canRunWhenDead = canRunWhenDead;
            m_unit = (Unit)owner;
            m_canFollow = false;

            if (m_unit.MovementFormation != null)
            {
                // Looked up by the formation asset's name. It stays null for units without a
                // MovementFormation, and SetFormationType reads it.
                m_unitFormation = FormationManager.Instance.GetFormation(m_unit.MovementFormation.name);
            }
            m_attackingGoal = false;
            m_canLeapAt = true;
        }

        public override void Begin(ref GoalContext context)
        {
            m_context = context;
        }

        public override void End()
        {
            // Subclasses that override End call this first, then add their own values, such as the
            // remaining attack countdown.
            m_context.WasAttacking = m_attackingGoal;
        }
        public override bool CanBegin()
        {
            return m_canRunWhenDead || !m_unit.IsDead();
        }

        public override bool CanStillBeUsed()
        {
            return m_canRunWhenDead || !m_unit.IsDead();
        }

        public string PrintOwnerName()
        {
            return m_unit.Name;
        }

        public void SetFormationType(Vector3 endPos)
        {
            if (m_unit.CurrentKeywordStats.Flying)
            {
                return;
            }

            // Both agent types are tried on the same route. The agent type is switched before each
            // calculation and set again to the chosen one at the end.
            m_unit.PathSetAgentType(m_unitFormation.PrefferedAgentType);
            NavMeshPath preferredAgentPath = m_unit.PathDirtyCalculatePath(m_unit.GetPos(), endPos);
            float preferredAgentLen = PathUtil.PathLength(preferredAgentPath.corners);

            m_unit.PathSetAgentType(m_unitFormation.FallbackAgentType);
            NavMeshPath fallbackAgentPath = m_unit.PathDirtyCalculatePath(m_unit.GetPos(), endPos);
            float fallbackAgentLen = PathUtil.PathLength(fallbackAgentPath.corners);

            // Ratio of preferred to fallback path length. Example: 12 vs 10 gives 1.2, below the
            // 1.3 limit, so the preferred agent wins if its path is complete; 13 vs 10 gives 1.3
            // and uses the fallback.
            float pathRatio = preferredAgentLen / fallbackAgentLen;

            //Max allowed ratio between new PrefferedAgent pathDistance and old pathDistance.
            float maxAllowedRatioBetweenPathDistance = 1.3f;

            
            bool validStartPoint = false;
            
            // The preferred path must be complete and must start within
            // MAX_ALLOWED_DISTANCE_TO_PATH (0.1) of the unit.
            if (preferredAgentPath.status != NavMeshPathStatus.PathInvalid && preferredAgentPath.status != NavMeshPathStatus.PathPartial && MathUtil.WithinDistance(preferredAgentPath.corners[0], m_unit.GetPos(), MAX_ALLOWED_DISTANCE_TO_PATH))
                validStartPoint = true;

            if (preferredAgentPath.status != NavMeshPathStatus.PathInvalid && preferredAgentPath.status != NavMeshPathStatus.PathPartial && pathRatio < maxAllowedRatioBetweenPathDistance && validStartPoint)
            {
                //Make sure the new path's starting location is close to unit's position. 
                m_unit.PathSetAgentType(m_unitFormation.PrefferedAgentType);
                m_unit.PathOverridePath(preferredAgentPath);
            }
            else
            {
                m_unit.PathSetAgentType(m_unitFormation.FallbackAgentType);
                m_unit.PathOverridePath(fallbackAgentPath);
            }
        }

        protected bool _verifyTargetIsValid(Entity entityToAttack, bool addDamageRadius = false, bool accountForRadius = false)
        {
            // Both range flags default to off here. AttackEntityGoal.CanStillBeUsed instead checks
            // range with the damage radius added.
            return entityToAttack != null && !entityToAttack.IsDestroyed() && m_unit.IsEntityWithinAttackRange(entityToAttack, addDamageRadius: addDamageRadius, accountForRadius: accountForRadius);
        }

        protected void _directAttackLanded(Entity entityToAttack)
        {
            _dealDamage(entityToAttack);
        }

        protected void _splashAttackLanded(Vector3 lastKnownPos)
        {
            bool isBehemoth = m_unit.IsType(EntityType.Behemoth);
            int numVictims = 0;
            // Searches the opponent god's entities, behemoths included, within DamageRadius of the
            // given point. The lambda runs once for each entity found.
            EntityManager.Instance.MapEntitiesOfGodWithinRange(m_unit.OwnerGod.GetOpponent(), lastKnownPos, m_unit.CurrentBattleStats.DamageRadius, (entity) =>
            {
                // Only entities the hit reaches count as victims; one outside the cone is skipped.
                if (m_unit.CurrentKeywordStats.LimitVictims && numVictims >= m_unit.CurrentBattleStats.MaxTargets)
                {
                    return;
                }
                if (m_unit.HasAttackModifier(AttackModifier.Cone))
                {
                    float dot = Vector3.Dot(m_unit.GetForwardDirection(), (entity.GetPos() - m_unit.GetPos()).normalized);
                    // ConeDegrees maps linearly onto the dot-product threshold: 90 gives 0.5,
                    // about 60 degrees either side of forward, and 180 gives 0, i.e. 90 degrees
                    // either side.
                    if (dot >= 1 - m_unit.CurrentKeywordStats.ConeDegrees / 180.0f)
                    {
                        _dealDamage(entity);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    _dealDamage(entity);
                }
                // A behemoth kill is counted only for a non-AI owner, and only when the victim
                // unit reports dead after being damaged.
                if (isBehemoth && entity is Unit unit && unit)
                {
                    if (unit.IsDead() && !m_unit.OwnerGod.IsAI())
                    {
                       // Counts kill for behemoth achievment
                        (m_unit as Behemoth).AddKillForBehemoth();
                    }
                }
                ++numVictims;
            }, includeBehemoth: true);
        }

        protected void _dealDamage(Entity entity)
        {
            // Damage is computed before the attack modifiers and status effect are applied. The
            // hit starts at the unit's explosion point for this entity and carries the unit's
            // damage radius and explosive force.
            float damage = m_unit.GetAttackDamageAgainst(entity);
            m_unit.ApplyAttackModifiers(entity);
            if (m_unit.AttackStatusEffect != null)
            {
                entity.AddStatusEffect(m_unit.AttackStatusEffect, m_unit.GetEntityType());
            }
            RALRENOR.Units.Data.UnitBattleStats battleStats = m_unit.CurrentBattleStats;
            entity.TakeDamage(m_unit.OwnerGod, m_unit.GetAttackExplosionPoint(entity), damage, m_unit.DealsExplosive(), battleStats.DamageRadius, battleStats.ExplosiveForce, m_unit.GetSpecificEntityType(), false, m_unit.CurrentKeywordStats);
        }

        protected static UnitSlots.SlotToken _updateSlot(UnitSlots.SlotToken slot, Unit unit, Entity target)
        {
            // A slot held on a different target's object is dropped so that a new one can be
            // claimed.
            if (slot != null && target != null && slot.UnitSlots.gameObject != target.gameObject)
            {
                slot = null;
            }
            // Flying units never claim slots. Ground units need the target to have a UnitSlots
            // component and to be within its range.
            if (slot == null && target && !unit.CurrentKeywordStats.Flying)
            {
                UnitSlots possibleSlots = target.GetComponent<UnitSlots>();
                if (possibleSlots != null && possibleSlots.WithinRange(unit))
                {
                    slot = possibleSlots.GetAndClaimSlot(unit);
                    if (slot != null)
                    {
                        // Taking a slot removes the unit from group movement: a commander sets its
                        // group inactive, and any other member leaves the group.
                        if (unit.IsInGroup())
                        {
                            if (unit.IsCommander())
                            {
                                unit.UnitGroup.SetActive(false);
                            }
                            else if (unit.IsInGroup())
                            {
                                unit.UnitGroup.LeaveGroup(unit);
                                unit.UnitGroup = null;
                            }
                        }

                        // The unit then walks to the slot, with its animation speed taken from the
                        // renderer's movement offset. The method returns the kept or newly claimed
                        // slot, or null when none is available.
                        unit.PathEnable();
                        unit.PathMoveTo(slot.Position);
                        unit.Renderer.SetAnim(s_walkHash);
                        unit.SetAnimationSpeed(unit.Renderer.GetMovementAnimationOffset());
                    }
                }
            }
            return slot;
        }

        public void ResetFormationType()
        {
            m_unit.ResetFormationType();
        }

        protected int GetCachedAgentType()
        {
            return m_unit.GetCachedAgentType();
        }
        public virtual bool CanFollow()
        {
            return m_canFollow;
        }

        public virtual bool CanLeapAt()
        {
            return m_canLeapAt;
        }
    }
}
