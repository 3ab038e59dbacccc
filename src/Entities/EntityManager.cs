using System;
using System.Collections.Generic;
using System.Linq;
using RALRENOR.Units;
using UnityEngine;

namespace RALRENOR.Entities
{
	/// <summary>
	/// Every live entity. A destroyed one leaves the queries at once and the list when its object
	/// goes, which every unit's GoalSelector hears.
	/// </summary>
	public class EntityManager
	{
		public static EntityManager Instance { get; } = new EntityManager();

		private readonly List<Entity> m_entities = new List<Entity>();

		public void Add(Entity entity)
		{
			m_entities.Add(entity);
		}

		public void Remove(Entity entity)
		{
			m_entities.Remove(entity);
			foreach (Unit unit in m_entities.OfType<Unit>().ToList())
			{
				unit.GetGoalSelector().OnEntityDestroyed(entity);
			}
		}

		public List<Entity> GetEntitiesOfGod(God god, EntityType ofType, Func<Entity, bool> filter)
		{
			return m_entities.Where(e => e.OwnerGod == god && !e.IsDestroyed() && e.IsA(ofType) && (filter == null || filter(e))).ToList();
		}

		/// <summary>
		/// Runs the action on each of the god's entities within range of the position, behemoths only
		/// when asked.
		/// </summary>
		public void MapEntitiesOfGodWithinRange(God god, Vector3 pos, float range, Action<Entity> action, bool includeBehemoth = false)
		{
			foreach (Entity entity in GetEntitiesOfGod(god, EntityType.Any, e => (includeBehemoth || !e.IsType(EntityType.Behemoth)) && MathUtil.WithinDistance(e.GetPos(), pos, range)))
			{
				action(entity);
			}
		}
	}
}
