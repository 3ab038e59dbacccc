using System.Collections.Generic;

namespace RALRENOR.Units
{
	/// <summary>
	/// Units that move together under a commander; SetActive pauses or resumes the group.
	/// </summary>
	public class UnitGroup
	{
		public Unit Commander;
		public readonly List<Unit> Members = new List<Unit>();

		public bool IsActive { get; private set; } = true;

		public void SetActive(bool active)
		{
			this.IsActive = active;
		}

		public void LeaveGroup(Unit unit)
		{
			this.Members.Remove(unit);
		}
	}
}
