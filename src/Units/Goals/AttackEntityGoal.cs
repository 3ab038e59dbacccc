/*
 * Attacks the best enemy unit or tower within the allowed categories. CanBegin picks a target
 * through the unit's selection queries and a combined filter. Begin resets the countdown and
 * subscribes to the renderer's meleeAttack and attackFinished events, and Update turns the unit
 * toward the target and counts down to each attack. _performAttack starts the animation and
 * records an aim point. The hit lands in _attackLanded when meleeAttack arrives, either as splash
 * around that point or as a direct hit. While an attack is in flight, m_attacking blocks both the
 * countdown and interruption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALRENOR.Audio;
using RALRENOR.Entities;
using RALRENOR.Entities.AI;
using RALRENOR.Pathfinding;
using RALRENOR.Units.Data;
using RALRENOR.Units.Renderers;
using UnityEngine;
using UnityEngine.AI;

namespace RALRENOR.Units.Goals
{
    public class AttackEntityGoal : BaseUnitGoal, IAnimEventListener, ITargetEntityGoal
    {
        #region static
        protected static int s_attackHash = 1080829965;
        protected static int s_idleHash = 2081823275;

        #endregion static
        /// <summary>
        /// Holds the ignore-list check, ANDed with the constructor's filter when one is given and
        /// with any filters chained later by AddToFilter. It is used both for target selection and
        /// by _canAttack.
        /// </summary>
        private Func<Entity, bool> m_combinedFilter;
        protected List<Entity> m_entitiesToIgnore;
        protected Func<Entity, bool> m_additionalFilter;
        protected HashSet<Unit> m_unitsToIgnore = new HashSet<Unit>();

        protected EntityType m_eligibleCategories;
        protected Vector3 m_engagedEntityLastKnownPos;
        protected bool m_attacking;
        protected bool m_loadBalancingEnabled;
        protected bool m_requiresLineOfSight;
        protected bool m_usePathDistance;
        protected bool m_accountForRadius;
        protected Entity m_bestEntityToAttack;

        public float TimeUntilNextAttack { get; protected set; }

        public Entity Target => m_bestEntityToAttack;
        public AttackEntityGoal(Entity owner, EntityType eligibleCategories, Func<Entity, bool> unitDefinedFilter = null) : base(owner, false)
        {
            m_eligibleCategories = eligibleCategories;
            m_loadBalancingEnabled = true;
            m_requiresLineOfSight = false;
            m_usePathDistance = true;
            m_canFollow = true;
            // Only category flags are accepted. Any bit inside EntityType.TypeMask throws.
            if ((eligibleCategories & EntityType.TypeMask) != 0)
            {
                throw new Exception("AttackEntityGoal should only be given categories to choose from");
            }
            m_entitiesToIgnore = new List<Entity>();
            if (unitDefinedFilter != null)
            {
                m_combinedFilter = entity => _entityNotInIgnoreList(entity) && unitDefinedFilter(entity);
            }
            else
            {
                m_combinedFilter = _entityNotInIgnoreList;
            }
            m_attackingGoal = true;
            m_accountForRadius = false;
        }

        public override bool CanBegin()
        {
            if (!base.CanBegin())
            {
                return false;
            }
            // With load balancing on, a search only runs on the unit's load-balancer step.
            // CanStillBeUsed turns it off to force an immediate re-search.
            if (m_loadBalancingEnabled && !m_unit.IsOnLoadBalancerStep())
            {
                return false;
            }

            Entity newTarget = null;

            if ((m_eligibleCategories & EntityType.Unit) == EntityType.Unit)
            {
                newTarget = m_unit.GetBestUnitToAttack(GetCachedAgentType(), null, m_requiresLineOfSight, m_usePathDistance, false, m_combinedFilter, -1, -1, m_accountForRadius);
            }

            if ((m_eligibleCategories & EntityType.Tower) == EntityType.Tower)
            {
                Tower newTower = m_unit.GetBestTowerToAttack(GetCachedAgentType(), m_requiresLineOfSight, m_usePathDistance, m_combinedFilter, false, -1, -1, m_accountForRadius);
                if (newTarget == null)
                {
                    newTarget = newTower;
                }
                else if (newTower != null)
                {
                    // When both kinds are found, the nearer one by squared straight-line distance
                    // wins, and an exact tie keeps the unit. Example: a unit 3 away (9) and a
                    // tower 2 away (4) gives the tower.
                    float unitDist = Vector3.SqrMagnitude(m_unit.GetPos() - newTarget.GetPos());
                    float towerDist = Vector3.SqrMagnitude(m_unit.GetPos() - newTower.GetPos());
                    if (towerDist < unitDist)
                    {
                        newTarget = newTower;
                    }
                }
            }

            // Replaces any previous target, with null when nothing qualifies.
            m_bestEntityToAttack = newTarget;
            return m_bestEntityToAttack != null;
        }
        public void AddToFilter(Func<Entity, bool> filterToAdd)
        {
            // The current filter is copied to a local first. Capturing m_combinedFilter itself
            // would make the new lambda call itself without end.
            Func<Entity, bool> tempFilter = m_combinedFilter;
            m_combinedFilter = (entity) =>
            {
                return tempFilter(entity) && filterToAdd(entity);
            };
        }

        public override bool CanStillBeUsed()
        {
            if (!base.CanStillBeUsed())
            {
                return false;
            }
            // While the current target is alive and in attack range (damage radius added), only
            // the filter is rechecked. Otherwise a new target is searched at once with load
            // balancing briefly off, and the goal also stays alive while an attack is still
            // running.
            if (m_bestEntityToAttack != null && !m_bestEntityToAttack.IsDestroyed() && m_unit.IsEntityWithinAttackRange(m_bestEntityToAttack, addDamageRadius: true, accountForRadius: m_accountForRadius))
            {
                return _canAttack(m_bestEntityToAttack);
            }
            m_loadBalancingEnabled = false;
            bool canStillAttack = CanBegin();
            m_loadBalancingEnabled = true;
            return canStillAttack || m_attacking;
        }

        protected virtual bool _canAttack(Entity entity)
        {
            // A null filter admits every entity.
            return m_combinedFilter == null || m_combinedFilter(entity);
        }

        public override bool CanInterrupt()
        {
            return m_unit.IsDead() || !m_attacking;
        }

        public override void Begin(ref GoalContext context)
        {
            base.Begin(ref context);
            m_attacking = false;
            m_unit.Renderer.SetAnim(s_idleHash);
            m_unit.Renderer.AddAnimEventListener("meleeAttack", this);
            m_unit.Renderer.AddAnimEventListener("attackFinished", this);
            m_unit.PathStop();

            // Resumes the countdown carried over from a previous attacking goal; otherwise it
            // starts from the unit's first-attack delay.
            TimeUntilNextAttack = context.WasAttacking ? m_context.TimeRemainingBeforeAttack : m_unit.GetTimeToFirstAttack();

            // A group commander sets its group inactive when it starts attacking.
            if (m_unit.IsInGroup() && m_unit.IsCommander())
            {
                m_unit.UnitGroup.SetActive(false);
            }
        }

        public override void Update(float delta)
        {
            // With MeleeTargetLock the unit keeps turning toward the target even mid-attack;
            // otherwise it only turns between attacks.
            if (m_unit.CurrentKeywordStats.MeleeTargetLock || !m_attacking)
            {
                _rotateTowardsEngagedEntity(delta);
            }

            if (!m_attacking)
            {
                TimeUntilNextAttack -= delta;
                // Any overshoot below zero is dropped. Example: 0.05 left with a delta of 0.1
                // fires the attack and resets to the full GetTimeBetweenAttacks value.
                if (TimeUntilNextAttack <= 0)
                {
                    _performAttack();
                    TimeUntilNextAttack = m_unit.GetTimeBetweenAttacks();
                }
            }
        }

        public override void End()
        {
            base.End();
            // Stores the remaining countdown in m_context next to the WasAttacking flag that
            // base.End has just written.
            m_context.TimeRemainingBeforeAttack = TimeUntilNextAttack;
            m_unit.Renderer.RemoveAnimEventListener("meleeAttack", this);
            m_unit.Renderer.RemoveAnimEventListener("attackFinished", this);
        }

        public override Entity GetEngagedEntity()
        {
            return m_bestEntityToAttack;
        }

        public override void OnEntityDestroyed(Entity destroyedEntity)
        {
            // This only clears the reference; the next CanStillBeUsed call then searches for a new
            // target.
            if (m_bestEntityToAttack == destroyedEntity)
            {
                m_bestEntityToAttack = null;
            }
        }

        public virtual void EventTriggered(string eventName)
        {
            if (eventName == "meleeAttack")
            {
                _attackLanded();
            }
            else if (eventName == "attackFinished")
            {
                // Ends the in-flight attack, which re-enables the countdown and interruption.
                m_attacking = false;
            }
        }

        protected void _attackLanded()
        {
            // A splash hit lands at the aim point recorded by _performAttack, unless
            // MeleeTargetLock refreshes it to the target's current clamped position. A direct hit
            // is skipped if the target has died or left attack range since the attack started.
            if (m_unit.HasAttackModifier(AttackModifier.AreaOfEffect))
            {
                if (m_unit.CurrentKeywordStats.MeleeTargetLock && m_bestEntityToAttack)
                {
                    m_engagedEntityLastKnownPos = m_bestEntityToAttack.GetPos();
                    m_engagedEntityLastKnownPos = _clampToDamageRadius(m_engagedEntityLastKnownPos);
                }

                _splashAttackLanded(m_engagedEntityLastKnownPos);
            }
            else
            {
                if (_verifyTargetIsValid(m_bestEntityToAttack))
                {
                    _directAttackLanded(m_bestEntityToAttack);
                }
            }
        }

        protected virtual void _performAttack()
        {
            // Reads the target's position, so a target must be set before this is called.
            m_unit.Renderer.SetAnim(s_attackHash, 1, true);

            m_unit.SetAnimationSpeed(1);
            m_engagedEntityLastKnownPos = m_bestEntityToAttack.GetPos();
            m_engagedEntityLastKnownPos = _clampToDamageRadius(m_engagedEntityLastKnownPos);
            m_attacking = true;
            
        }

        private Vector3 _clampToDamageRadius(Vector3 selectedPos)
        {
            // Clamping applies only when units are eligible; tower-only goals aim at the unclamped
            // position.
            if ((m_eligibleCategories & EntityType.Unit) != EntityType.Unit)
            {
                return selectedPos;
            }
            Vector3 unitPos = m_unit.GetPos();
            // Points beyond UnitAttackMaxRange are pulled back along the line from the unit.
            // Example: unit at the origin, target at (10,0,0), range 4 gives (4,0,0).
            if (MathUtil.WithinDistance(unitPos, selectedPos, m_unit.CurrentBattleStats.UnitAttackMaxRange))
            {
                return selectedPos;
            }
            else
            {
                Vector3 normalTowardsPos = (selectedPos - unitPos).normalized;
                return unitPos + normalTowardsPos * m_unit.CurrentBattleStats.UnitAttackMaxRange;
            }
        }

        private bool _entityNotInIgnoreList(Entity entity)
        {
            // Besides checking membership, the loop removes null or destroyed entries, so the list
            // shrinks as a side effect of filtering.
            bool allowed = true;
            //iterate BACKWARDS because we're removing items as we go, which is going to move all the items around.
            for (int i = m_entitiesToIgnore.Count - 1; i >= 0; --i)
            {
                Entity ignoreEntity = m_entitiesToIgnore[i];
                if (ignoreEntity == entity)
                {
                    allowed = false;
                }
                if (ignoreEntity == null || ignoreEntity.IsDestroyed())
                {
                    m_entitiesToIgnore.RemoveAt(i);
                }
            }
            return allowed;
        }

        protected void _rotateTowardsEngagedEntity(float delta)
        {
            if (m_bestEntityToAttack == null)
            {
                return;
            }
            Vector3 desiredDir = m_bestEntityToAttack.GetPos() - m_unit.GetPos();
            // Flattened so the unit only turns in the horizontal plane. Vector3.Lerp clamps its
            // factor to 0..1. Example: with TurnSpeed 5 and delta 0.1, the new heading is halfway
            // between the current and desired directions before normalizing.
            desiredDir.y = 0;
            Vector3 newDir = Vector3.Lerp(m_unit.GetForwardDirection(), desiredDir, delta * m_unit.CurrentBattleStats.TurnSpeed);
            m_unit.SetDirection(newDir.normalized);
        }

        public override string OnDrawGizmosSelected()
        {
            // Editor debug output: a red line and small sphere to the target, plus status text
            // with the remaining countdown.
            string ret = base.OnDrawGizmosSelected();

            Gizmos.color = Color.red;
            if (m_bestEntityToAttack)
            {
                Gizmos.DrawLine(m_unit.GetPos(), m_bestEntityToAttack.GetPos());
                Gizmos.DrawWireSphere(m_bestEntityToAttack.GetPos(), 0.2f);
            }
            else
            {
                ret += "no target\n";
            }

            ret += "time:" + TimeUntilNextAttack + "\n";

            return ret;
        }

    }
}
