/*
 * Attacks one target assigned from outside through SetTarget, instead of searching for one. The
 * goal can begin and keep running only while that target exists, is alive and is in attack range.
 * A countdown in Update starts the attack animation, the renderer's meleeAttack event applies the
 * hit, and attackFinished clears m_isAttacking so the countdown resumes. Damage is computed in
 * this class, not through the base class's _dealDamage.
 */
using RALRENOR.Audio;
using RALRENOR.Entities;
using RALRENOR.Entities.AI;
using RALRENOR.Pathfinding;
using RALRENOR.Units.Renderers;
using UnityEngine;
using UnityEngine.AI;

namespace RALRENOR.Units.Goals
{
    class AttackTargetedEntityGoal : BaseUnitGoal, IAnimEventListener, ITargetEntityGoal
    {
        #region static
        private static int s_attackHash = 1080829965;
        private static int s_idleHash = 2081823275;

        #endregion static
        protected Vector3 m_engagedEntityLastKnownPos;
        private float m_timeUntilNextAttack;
        private bool m_isAttacking;
        /// <summary>
        /// Stays set after the target dies; CanBegin and CanStillBeUsed reject it until SetTarget
        /// changes it.
        /// </summary>
        public Entity Target { get; private set; }

        public AttackTargetedEntityGoal(Entity owner) : base(owner, false)
        {
            m_canFollow = true;
            m_attackingGoal = true;
        }

        public override bool CanBegin()
        {
            return base.CanBegin() && Target != null && !Target.IsDestroyed() && m_unit.IsEntityWithinAttackRange(Target);
        }

        public override void Begin(ref GoalContext context)
        {
            base.Begin(ref context);
            m_isAttacking = false;
            m_unit.Renderer.SetAnim(s_idleHash);
            m_unit.Renderer.AddAnimEventListener("meleeAttack", this);
            m_unit.Renderer.AddAnimEventListener("attackFinished", this);
            m_unit.PathStop();

            // Carries over the countdown from a previous attacking goal; otherwise it uses the
            // unit's first-attack delay.
            m_timeUntilNextAttack = context.WasAttacking ? context.TimeRemainingBeforeAttack : m_unit.GetTimeToFirstAttack();
        }

        public override bool CanInterrupt()
        {
            return m_unit.IsDead() || !m_isAttacking;
        }

        public override bool CanStillBeUsed()
        {
            return base.CanStillBeUsed() && Target != null && !Target.IsDestroyed() && m_unit.IsEntityWithinAttackRange(Target);
        }

        public override void Update(float delta)
        {
            // Turning and counting down both pause while an attack is in flight. Any overshoot
            // below zero is discarded when the interval resets.
            if (!m_isAttacking)
            {
                _rotateTowardsEngagedEntity(delta);

                m_timeUntilNextAttack -= delta;
                if (m_timeUntilNextAttack <= 0)
                {
                    _performAttack();
                    m_timeUntilNextAttack = m_unit.GetTimeBetweenAttacks();
                }
            }
        }

        public override void End()
        {
            base.End();
            m_context.TimeRemainingBeforeAttack = m_timeUntilNextAttack;
            m_unit.Renderer.RemoveAnimEventListener("meleeAttack", this);
            m_unit.Renderer.RemoveAnimEventListener("attackFinished", this);
        }

        public void EventTriggered(string eventName)
        {
            if (eventName == "meleeAttack")
            {
                _attackLanded();
            }
            else if (eventName == "attackFinished")
            {
                m_isAttacking = false;
            }
        }
        public void SetTarget(Entity newTarget)
        {
            Target = newTarget;
        }

        public override Entity GetEngagedEntity()
        {
            return Target;
        }

        private void _attackLanded()
        {
            // Splash damage is centred on the position recorded when the attack started. A direct
            // hit first checks again that the target is alive and in range.
            if (m_unit.HasAttackModifier(AttackModifier.AreaOfEffect))
            {
                _splashAttackLanded();
            }
            else
            {
                if (_verifyTargetIsValid())
                {
                    _directAttackLanded();
                }
            }
        }

        private void _splashAttackLanded()
        {
            m_unit.PlayAudioHook(UnitAudioPlayer.Hook.MeleeAttackMetal);
            // Hits every opponent entity within DamageRadius of the recorded point, with no victim
            // cap or cone test.
            EntityManager.Instance.MapEntitiesOfGodWithinRange(m_unit.OwnerGod.GetOpponent(), m_engagedEntityLastKnownPos, m_unit.CurrentBattleStats.DamageRadius, (entity) =>
            {
                // The amount is read before the attack modifiers and status effect are applied to
                // the victim.
                float damage = m_unit.GetAttackDamageAgainst(entity);
                m_unit.ApplyAttackModifiers(entity);
                if (m_unit.AttackStatusEffect != null) entity.AddStatusEffect(m_unit.AttackStatusEffect, m_unit.GetEntityType());

                entity.TakeDamage(m_unit.OwnerGod, m_unit.GetPos(), damage, m_unit.DealsExplosive(), m_unit.CurrentBattleStats.DamageRadius, damage * 18, Owner.GetSpecificEntityType());
            });
        }

        protected bool _verifyTargetIsValid()
        {
            return Target != null && !Target.IsDestroyed() && m_unit.IsEntityWithinAttackRange(Target);
        }

        private void _directAttackLanded()
        {
            m_unit.PlayAudioHook(UnitAudioPlayer.Hook.MeleeAttackMetal);
            float damage = m_unit.GetAttackDamageAgainst(Target);
            if (m_unit.AttackStatusEffect != null)
            {
                Target.AddStatusEffect(m_unit.AttackStatusEffect, m_unit.GetEntityType());
            }
            m_unit.ApplyAttackModifiers(Target);
            // Direct hits pass zero radius and zero force to TakeDamage, unlike the splash path.
            Target.TakeDamage(m_unit.OwnerGod, m_unit.GetPos(), damage, m_unit.DealsExplosive(), 0, 0, m_unit.GetSpecificEntityType());
        }

        protected virtual void _performAttack()
        {
            m_unit.Renderer.SetAnim(s_attackHash, 1, true);

            m_unit.SetAnimationSpeed(1);
            // Recorded without clamping. It is the splash centre used when meleeAttack fires, even
            // if the target has moved.
            m_engagedEntityLastKnownPos = Target.GetPos();
            m_isAttacking = true;
        }

        protected void _rotateTowardsEngagedEntity(float delta)
        {
            // Expects Target to be set, which CanBegin and CanStillBeUsed require.
            Vector3 desiredDir = Target.GetPos() - m_unit.GetPos();
            desiredDir.y = 0;
            Vector3 newDir = Vector3.Lerp(m_unit.GetForwardDirection(), desiredDir, delta * m_unit.CurrentBattleStats.TurnSpeed);
            m_unit.SetDirection(newDir.normalized);
        }
    }
}
