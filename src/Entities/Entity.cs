using System.Collections.Generic;
using RALRENOR.Units.Data;
using UnityEngine;

namespace RALRENOR.Entities
{
	/// <summary>
	/// A unit or tower of a god, known to EntityManager from Awake until it is destroyed.
	/// </summary>
	public class Entity : MonoBehaviour
	{
		public God OwnerGod;
		public EntityType Type;
		public float Health;
		public float Radius;
		public readonly List<StatusEffect> StatusEffects = new List<StatusEffect>();

		private bool m_isDestroyed;

		protected virtual void Awake()
		{
			EntityManager.Instance.Add(this);
		}

		public void OnDestroy()
		{
			m_isDestroyed = true;
			EntityManager.Instance.Remove(this);
		}

		public Vector3 GetPos()
		{
			return this.transform.position;
		}

		public bool IsDestroyed()
		{
			return m_isDestroyed;
		}

		public bool IsA(EntityType category)
		{
			return (this.Type & category) != 0;
		}

		public bool IsType(EntityType type)
		{
			return (this.Type & type & EntityType.TypeMask) != 0;
		}

		public EntityType GetEntityType()
		{
			return this.Type & EntityType.Any;
		}

		public EntityType GetSpecificEntityType()
		{
			return this.Type & EntityType.TypeMask;
		}

		public void AddStatusEffect(StatusEffect effect, EntityType sourceType)
		{
			this.StatusEffects.Add(effect);
		}

		/// <summary>
		/// Knockback and explosions are the renderer's and physics' part; only health changes here.
		/// </summary>
		public void TakeDamage(God attackerGod, Vector3 hitPoint, float damage, bool explosive, float damageRadius, float explosiveForce, EntityType attackerType, bool fromSpell = false, KeywordStats attackerKeywords = null)
		{
			this.Health -= damage;
			Debug.Log(string.Format("{0}'s {1} hits {2} for {3}, health left {4}", attackerGod.name, attackerType, this.name, damage, this.Health));
			if (this.Health <= 0)
			{
				m_isDestroyed = true;
				Destroy(this.gameObject);
			}
		}
	}

	/// <summary>
	/// An effect an attack leaves on its victim.
	/// </summary>
	public class StatusEffect
	{
	}
}
