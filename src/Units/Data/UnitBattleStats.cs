/*
 * Per-unit battle numbers with defaults. Unit reads them for its starting health, attack range,
 * walking speed, damage and whether it deals explosive force. Keyword flags such as Flying sit
 * alongside them.
 */
namespace RALRENOR.Units.Data
{
	public class UnitBattleStats
	{
		public float MaxHealth = 10f;
		public float Damage = 1f;
		public float UnitAttackMaxRange = 1f;
		public float TimeToFirstAttack = 0.5f;
		public float TimeBetweenAttacks = 1f;
		public float MaxSpeed = 2f;
		public float TurnSpeed = 10f;
		public float DamageRadius;
		public int MaxTargets = 1;
		public float ExplosiveForce;
	}

	public class KeywordStats
	{
		public bool Flying;
		public bool LimitVictims;
		public float ConeDegrees;
		public bool MeleeTargetLock;
	}
}
