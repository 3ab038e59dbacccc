/*
 * Each frame a Unit runs its GoalSelector and then walks any enabled path corner by corner at
 * MaxSpeed. Awake sets Health from the battle stats, picks a renderer and builds the goals with
 * the targeted-entity attack ahead of the general one. Paths come from a NavMesh query using a
 * cached agent type, which PathSetAgentType changes and ResetFormationType restores. Target
 * searches return the nearest opponent entity of a category within attack range. Damage, range and
 * explosive force are all read straight from CurrentBattleStats.
 */
using System;
using System.Linq;
using RALRENOR.Audio;
using RALRENOR.Entities;
using RALRENOR.Entities.AI;
using RALRENOR.Units.Data;
using RALRENOR.Units.Goals;
using RALRENOR.Units.Renderers;
using UnityEngine;
using UnityEngine.AI;

namespace RALRENOR.Units
{
	/// <summary>
	/// Values combine as bits: AreaOfEffect | Cone is 3.
	/// </summary>
	[Flags]
	public enum AttackModifier
	{
		None = 0,
		AreaOfEffect = 1,
		Cone = 2
	}

	/// <summary>
	/// A fighting entity: its goals pick what to attack, and a straight-line mover walks its paths.
	/// </summary>
	public class Unit : Entity
	{
		public UnitBattleStats CurrentBattleStats = new UnitBattleStats();
		public KeywordStats CurrentKeywordStats = new KeywordStats();
		public AttackModifier AttackModifiers;
		public StatusEffect AttackStatusEffect;
		public Formation MovementFormation;
		public int AgentType;
		public UnitGroup UnitGroup;

		private GoalSelector m_goalSelector;
		private Vector3 m_forward = Vector3.forward;
		/// <summary>
		/// Agent type used for path queries. It is copied from AgentType in Awake, so editing
		/// AgentType later has no effect until ResetFormationType runs.
		/// </summary>
		private int m_agentType;
		private NavMeshPath m_path;
		/// <summary>
		/// Index of the corner being walked towards. Corner 0 is the start point.
		/// </summary>
		private int m_pathCorner;
		private bool m_pathEnabled;

		/// <summary>
		/// Its UnitRenderer component, else a DummyUnitRenderer.
		/// </summary>
		public IUnitRenderer Renderer { get; private set; }

		public string Name
		{
			get { return this.name; }
		}

		protected override void Awake()
		{
			base.Awake();
			this.Health = this.CurrentBattleStats.MaxHealth;
			m_agentType = this.AgentType;
			this.Renderer = (IUnitRenderer)GetComponent<UnitRenderer>() ?? new DummyUnitRenderer();
			// Array order is priority, so an attack on a targeted entity is chosen over the
			// general attack goal and can interrupt it.
			m_goalSelector = new GoalSelector(new AttackTargetedEntityGoal(this), _createAttackGoal());
		}

		/// <summary>
		/// Subclasses override this to change the general attack goal. By default it attacks units
		/// and towers.
		/// </summary>
		protected virtual Goal _createAttackGoal()
		{
			return new AttackEntityGoal(this, EntityType.Unit | EntityType.Tower);
		}

		public void Update()
		{
			// Goals update before the move, so a path change made during goal updates is walked in
			// the same frame.
			m_goalSelector.Update(Time.deltaTime);
			if (m_pathEnabled && m_path != null && m_pathCorner < m_path.corners.Length)
			{
				Vector3 corner = m_path.corners[m_pathCorner];
				this.transform.position = Vector3.MoveTowards(GetPos(), corner, this.CurrentBattleStats.MaxSpeed * Time.deltaTime);
				// MoveTowards lands exactly on the corner once it is within one step, so the
				// equality test holds. With MaxSpeed 2 and delta 0.1 the step is 0.2, and a corner
				// 0.15 away is reached and the index advances. After the last corner, movement
				// stops but the path stays set.
				if (GetPos() == corner)
				{
					m_pathCorner++;
				}
			}
		}

		public GoalSelector GetGoalSelector()
		{
			return m_goalSelector;
		}

		public bool IsDead()
		{
			return IsDestroyed();
		}

		public bool IsInGroup()
		{
			return this.UnitGroup != null;
		}

		public bool IsCommander()
		{
			return IsInGroup() && this.UnitGroup.Commander == this;
		}

		/// <summary>
		/// One frame in four, offset by the unit's id, so units search on different frames.
		/// </summary>
		public bool IsOnLoadBalancerStep()
		{
			// With frameCount 10 and id -6 the sum is 4, so the result is true. A negative sum
			// gives a negative remainder in C#, which is 0 only at multiples of 4, so the unit
			// still searches once in four frames.
			return (Time.frameCount + GetInstanceID()) % 4 == 0;
		}

		public float GetTimeToFirstAttack()
		{
			return this.CurrentBattleStats.TimeToFirstAttack;
		}

		public float GetTimeBetweenAttacks()
		{
			return this.CurrentBattleStats.TimeBetweenAttacks;
		}

		public Vector3 GetForwardDirection()
		{
			return m_forward;
		}

		public void SetDirection(Vector3 direction)
		{
			m_forward = direction;
		}

		public bool IsEntityWithinAttackRange(Entity entity, bool addDamageRadius = false, bool accountForRadius = false)
		{
			// For example, range 1, DamageRadius 0.5 and an entity Radius of 0.3 with both flags
			// set give 1.8.
			float range = this.CurrentBattleStats.UnitAttackMaxRange + (addDamageRadius ? this.CurrentBattleStats.DamageRadius : 0) + (accountForRadius ? entity.Radius : 0);
			return MathUtil.WithinDistance(GetPos(), entity.GetPos(), range);
		}

		// The ground is open and paths are straight here, so agent type, line of sight, path
		// distance and the arguments after them change nothing in the two searches below.
		public Unit GetBestUnitToAttack(int agentType, Entity ignore, bool requiresLineOfSight, bool usePathDistance, bool includeFlying, Func<Entity, bool> filter, float minRange, float maxRange, bool accountForRadius)
		{
			return (Unit)_getNearestEnemyInRange(EntityType.Unit, filter, accountForRadius);
		}

		public Tower GetBestTowerToAttack(int agentType, bool requiresLineOfSight, bool usePathDistance, Func<Entity, bool> filter, bool includeFlying, float minRange, float maxRange, bool accountForRadius)
		{
			return (Tower)_getNearestEnemyInRange(EntityType.Tower, filter, accountForRadius);
		}

		private Entity _getNearestEnemyInRange(EntityType category, Func<Entity, bool> filter, bool accountForRadius)
		{
			// Gets the opponent's entities of the category through the filter and keeps those
			// within range, without adding the damage radius. It orders them by squared distance,
			// which ranks them as distance does, and gives null when none is left.
			return EntityManager.Instance.GetEntitiesOfGod(this.OwnerGod.GetOpponent(), category, filter)
				.Where(e => IsEntityWithinAttackRange(e, accountForRadius: accountForRadius))
				.OrderBy(e => Vector3.SqrMagnitude(e.GetPos() - GetPos())).FirstOrDefault();
		}

		public bool HasAttackModifier(AttackModifier modifier)
		{
			// Every bit of the modifier must be set. With AreaOfEffect | Cone, asking for Cone is
			// true, and asking for None is always true.
			return (this.AttackModifiers & modifier) == modifier;
		}

		/// <summary>
		/// AreaOfEffect and Cone shape the hit in the goals; no modifier here acts on the victim.
		/// </summary>
		public void ApplyAttackModifiers(Entity victim)
		{
		}

		public float GetAttackDamageAgainst(Entity victim)
		{
			// Flat damage, the same against every victim.
			return this.CurrentBattleStats.Damage;
		}

		public bool DealsExplosive()
		{
			// Any positive force counts; the default of 0 deals none.
			return this.CurrentBattleStats.ExplosiveForce > 0;
		}

		public Vector3 GetAttackExplosionPoint(Entity victim)
		{
			// The explosion is centred on the victim's position.
			return victim.GetPos();
		}

		public void SetAnimationSpeed(float speed)
		{
			this.Renderer.SetAnimationSpeed(speed);
		}

		public void PlayAudioHook(UnitAudioPlayer.Hook hook)
		{
			// Posts a Wwise event named after the hook's enum name on this unit's game object.
			AkSoundEngine.PostEvent(hook.ToString(), this.gameObject);
		}

		public int GetCachedAgentType()
		{
			return m_agentType;
		}

		public void PathSetAgentType(int agentType)
		{
			// Affects only path queries made after this call. A path already set keeps its
			// corners.
			m_agentType = agentType;
		}

		public void ResetFormationType()
		{
			m_agentType = this.AgentType;
		}

		public NavMeshPath PathDirtyCalculatePath(Vector3 from, Vector3 to)
		{
			NavMeshPath path = new NavMeshPath();
			// An area mask of -1 has every bit set, so every area is allowed.
			NavMesh.CalculatePath(from, to, new NavMeshQueryFilter { agentTypeID = m_agentType, areaMask = -1 }, path);
			return path;
		}

		public void PathOverridePath(NavMeshPath path)
		{
			m_path = path;
			// Starts at index 1 because corner 0 is the position the path was computed from. This
			// does not start movement: PathEnable is also needed, and the two may come in either
			// order.
			m_pathCorner = 1;
		}

		public void PathMoveTo(Vector3 pos)
		{
			PathOverridePath(PathDirtyCalculatePath(GetPos(), pos));
		}

		public void PathEnable()
		{
			m_pathEnabled = true;
		}

		public void PathStop()
		{
			m_pathEnabled = false;
			// Both the path and the enabled flag are cleared, so walking again needs a new path
			// and PathEnable.
			m_path = null;
		}
	}
}
