using System;
using UnityEngine;

namespace RALRENOR.Units
{
	/// <summary>
	/// Attack slots on a ring around the entity it sits on; a unit within ClaimRange claims the
	/// nearest free one. A slot frees when its unit is gone.
	/// </summary>
	public class UnitSlots : MonoBehaviour
	{
		public class SlotToken
		{
			public UnitSlots UnitSlots;
			public Vector3 Position;
		}

		public int SlotCount = 8;
		public float Radius = 1f;
		public float ClaimRange = 5f;

		private Unit[] m_claimedBy;

		public bool WithinRange(Unit unit)
		{
			return MathUtil.WithinDistance(unit.GetPos(), this.transform.position, this.ClaimRange);
		}

		public SlotToken GetAndClaimSlot(Unit unit)
		{
			m_claimedBy = m_claimedBy ?? new Unit[this.SlotCount];
			int best = -1;
			for (int i = 0; i < this.SlotCount; i++)
			{
				if (!m_claimedBy[i] && (best < 0 || Vector3.SqrMagnitude(_slotPos(i) - unit.GetPos()) < Vector3.SqrMagnitude(_slotPos(best) - unit.GetPos())))
				{
					best = i;
				}
			}
			if (best < 0)
			{
				return null;
			}
			m_claimedBy[best] = unit;
			return new SlotToken { UnitSlots = this, Position = _slotPos(best) };
		}

		private Vector3 _slotPos(int index)
		{
			double angle = 2 * Math.PI * index / this.SlotCount;
			return this.transform.position + new Vector3((float)Math.Cos(angle), 0, (float)Math.Sin(angle)) * this.Radius;
		}
	}
}
