/*
 * Runs a FortifyAttacker's attack on its selected target without line of sight, path distance or
 * following, and sends start and stop fire signals to clients. Target choice, countdown and damage
 * come from AttackEntityGoal. Each hit is applied directly inside _performAttack.
 */
using System;
using RALRENOR.Entities;
using RALRENOR.Entities.AI;
using RALRENOR.Units.Data;
using RALRENOR.Units.Renderers;
using UnityEngine;
using UnityEngine.AI;

namespace RALRENOR.Units.Goals
{
    class ArcReactorAttackGoal : AttackEntityGoal
    {
        [Serializable]
        internal class ArcReactorAttackGoalParam
        {
            public GameObject Arc;
            //Offset distance added to tower's collider size to account for boss' position
            public float DistOffset;
            public GameObject OnFirePrefab;

        }

        public FortifyAttacker FortifyAttacker => Owner as FortifyAttacker;

        public ArcReactorAttackGoal(FortifyAttacker owner, EntityType eligibleCategories, Func<Entity, bool> filter) : base(owner, eligibleCategories, filter)
        {
            // These are set after the base constructor runs, so they replace its defaults; the
            // base turns path distance and following on.
            m_requiresLineOfSight = false;
            m_usePathDistance = false;
            m_canFollow = false;
        }


        public override bool CanFollow()
        {
            return false;
        }

        public override bool CanBegin()
        {
            return base.CanBegin();
        }

        public override void Update(float delta)
        {
            base.Update(delta);
            // This runs after the base countdown step. Once fewer than BeamWarmTime seconds remain
            // and a target exists, the start signal is sent on every frame until the attack fires.
            if (TimeUntilNextAttack < FortifyAttacker.BeamWarmTime && m_bestEntityToAttack)
            {
                FortifyAttacker.SignalClientStartFire(m_bestEntityToAttack);
            }
        }

        public override void End()
        {
            base.End();
            FortifyAttacker.SignalClientStopFire();
        }

        protected override void _performAttack()
        {
            if (m_bestEntityToAttack)
            {
                FortifyAttacker.SignalClientStartFire(m_bestEntityToAttack);
                base._performAttack();
                // Clearing m_attacking right after the base call lets the base Update keep
                // counting down without waiting for an attackFinished event.
                m_attacking = false;
                _attackLanded();
                m_attacking = false;
                if (m_bestEntityToAttack.IsDestroyed())
                {
                    FortifyAttacker.SignalClientStopFire();
                }
            }
        }
    }
}
