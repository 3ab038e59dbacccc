using RALRENOR.Entities;
using RALRENOR.Entities.AI;
using RALRENOR.Units.Goals;

namespace RALRENOR.Units
{
	/// <summary>
	/// Strikes with an arc beam that warms up for BeamWarmTime before each hit.
	/// </summary>
	public class FortifyAttacker : Unit
	{
		public float BeamWarmTime = 0.5f;

		/// <summary>
		/// What the clients' beam is firing at, or null when it is off.
		/// </summary>
		public Entity BeamTarget { get; private set; }

		protected override Goal _createAttackGoal()
		{
			return new ArcReactorAttackGoal(this, EntityType.Unit | EntityType.Tower, null);
		}

		public void SignalClientStartFire(Entity target)
		{
			this.BeamTarget = target;
		}

		public void SignalClientStopFire()
		{
			this.BeamTarget = null;
		}
	}
}
