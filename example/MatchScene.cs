/*
 * Sets up a two-god match scene of towers and units placed near their foes, registering every
 * entity in Entities in creation order so PrintSummary can report each one. Build first registers
 * the Wedge formation with a FormationManager, then creates gods (unless given), towers and units,
 * fixing health, damage, range and damage radius on the units that matter. Command then issues
 * orders through the units' goals: it targets the archer and has the runner plan its formation,
 * read its agent type and claim a slot through a private static method reached by reflection.
 * PrintSummary reads health, kills, the fortify attacker's beam and the runner's stored results,
 * so it belongs after Command and whatever simulation the caller runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RALRENOR.Entities;
using RALRENOR.Units;
using RALRENOR.Units.Goals;
using RALRENOR.Units.Renderers;
using UnityEngine;

namespace RALRENOR.Example
{
	/// <summary>
	/// A small match: Blue (seat 0) and Red (seat 1), a tower each and units placed within reach
	/// of their foes, as a scene file would hold them. Command gives the orders after load.
	/// </summary>
	public class MatchScene
	{
		/// <summary>
		/// Animator hash of the attack state the goals play.
		/// </summary>
		public const int AttackHash = 1080829965;

		public God Blue;
		public God Red;
		public Tower BlueTower;
		public Tower RedTower;
		public Unit Cleaver;
		public Behemoth Behemoth;
		public Unit Archer;
		public FortifyAttacker Fortify;
		public Unit Runner;
		public Formation Wedge;
		/// <summary>
		/// RunnerAgentType and RunnerSlot stay at their defaults until Command sets them.
		/// </summary>
		public int RunnerAgentType;
		public UnitSlots.SlotToken RunnerSlot;
		/// <summary>
		/// Filled only through _add, so it holds the towers and units in the order Build created
		/// them.
		/// </summary>
		public readonly List<Entity> Entities = new List<Entity>();

		/// <summary>
		/// Gods passed in are used as they are; missing ones are created with seats 0 (Blue) and 1
		/// (Red).
		/// </summary>
		public static MatchScene Build(God blue = null, God red = null)
		{
			var scene = new MatchScene();
			// The runner later moves in this formation, and PrintSummary compares its agent type
			// with PrefferedAgentType 1.
			scene.Wedge = EngineHost.Prefab("Wedge").AddComponent<Formation>();
			scene.Wedge.PrefferedAgentType = 1;
			new GameObject("FormationManager").AddComponent<FormationManager>().Formations.Add(scene.Wedge.gameObject);
			scene.Blue = blue ?? AddGod("Blue", 0);
			scene.Red = red ?? AddGod("Red", 1);
			// Towers start at health 12 (Blue) and 8 (Red); the archer at (-5,0,4) is 4 units from
			// the Red tower, inside its range of 5.
			scene.BlueTower = scene._add(AddTower("Blue Tower", scene.Blue, new Vector3(0, 0, -4), 12));
			scene.RedTower = scene._add(AddTower("Red Tower", scene.Red, new Vector3(-5, 0, 8), 8));

			scene.Cleaver = scene._add(AddUnit<Unit>("Blue Cleaver", scene.Blue, new Vector3(0, 0, 0), EntityType.Grunt));
			scene.Cleaver.AttackModifiers = AttackModifier.AreaOfEffect | AttackModifier.Cone;
			scene.Cleaver.CurrentKeywordStats.ConeDegrees = 90;
			// Health 30, damage 5, range 1.2, damage radius 1.5: the Red Grunt at (0,0,1) is 1
			// away and the Red Wizard at (-1,0,0.2) about 1.02 away, both within 1.2, while the
			// Red Bomber at (0.7,0,1.2) is about 1.39 away.
			_stats(scene.Cleaver, 30, 5, 1.2f, 1.5f);
			scene.Behemoth = scene._add(AddUnit<Behemoth>("Blue Behemoth", scene.Blue, new Vector3(5, 0, 0), EntityType.Behemoth));
			scene.Behemoth.AttackModifiers = AttackModifier.AreaOfEffect;
			// Range 1.5 covers the Red Pikeman at (5,0,1.2), 1.2 away, and the Red Slinger at
			// (5.8,0,1), about 1.28 away.
			_stats(scene.Behemoth, 40, 10, 1.5f, 1.5f);
			scene.Archer = scene._add(AddUnit<Unit>("Blue Archer", scene.Blue, new Vector3(-5, 0, 4), EntityType.Archer));
			_stats(scene.Archer, 10, 2, 5, 0);

			scene._add(AddUnit<Unit>("Red Grunt", scene.Red, new Vector3(0, 0, 1), EntityType.Grunt)).CurrentBattleStats.Damage = 2;
			scene._add(AddUnit<Unit>("Red Bomber", scene.Red, new Vector3(0.7f, 0, 1.2f), EntityType.Bomber)).CurrentBattleStats.UnitAttackMaxRange = 1.5f;
			scene._add(AddUnit<Unit>("Red Wizard", scene.Red, new Vector3(-1, 0, 0.2f), EntityType.Wizard)).CurrentBattleStats.UnitAttackMaxRange = 1.2f;
			scene._add(AddUnit<Unit>("Red Pikeman", scene.Red, new Vector3(5, 0, 1.2f), EntityType.Grunt)).CurrentBattleStats.UnitAttackMaxRange = 1.5f;
			scene._add(AddUnit<Unit>("Red Slinger", scene.Red, new Vector3(5.8f, 0, 1), EntityType.Archer)).CurrentBattleStats.UnitAttackMaxRange = 1.5f;
			// The Red Scout is 2 units from the Blue Archer, within the archer's range of 5.
			scene._add(AddUnit<Unit>("Red Scout", scene.Red, new Vector3(-5, 0, 2), EntityType.Grunt));
			// Built without a renderer; at (0,0,-7) it is 3 units from the Blue tower, inside its
			// range of 3.5, and its first attack waits 1 s.
			scene.Fortify = scene._add(AddUnit<FortifyAttacker>("Red Fortify", scene.Red, new Vector3(0, 0, -7), EntityType.FortifyAttacker, false));
			_stats(scene.Fortify, 20, 4, 3.5f, 0);
			scene.Fortify.CurrentBattleStats.TimeToFirstAttack = 1;
			// The runner starts about 4.24 units from the Blue tower at (0,0,-4), beyond its range
			// of 1.5, so it has to move before it can attack.
			scene.Runner = scene._add(AddUnit<Unit>("Red Runner", scene.Red, new Vector3(3, 0, -7), EntityType.Grunt));
			scene.Runner.CurrentBattleStats.UnitAttackMaxRange = 1.5f;
			scene.Runner.MovementFormation = scene.Wedge;
			return scene;
		}

		/// <summary>
		/// SeatNumber and GodID both take the seat value.
		/// </summary>
		public static God AddGod(string name, int seat)
		{
			God god = new GameObject(name).AddComponent<God>();
			god.SeatNumber = seat;
			god.GodID = seat;
			return god;
		}

		public static Tower AddTower(string name, God god, Vector3 pos, float health)
		{
			Tower tower = new GameObject(name).AddComponent<Tower>();
			tower.transform.position = pos;
			tower.OwnerGod = god;
			tower.Type = EntityType.Tower;
			tower.Health = health;
			// Each tower gets UnitSlots with radius 1.2 and claim range 6, which ClaimSlot uses
			// for the runner.
			UnitSlots slots = tower.gameObject.AddComponent<UnitSlots>();
			slots.Radius = 1.2f;
			slots.ClaimRange = 6;
			return tower;
		}

		/// <summary>
		/// A unit with default stats; with a renderer, its attack raises "meleeAttack" at 0.3 s and
		/// "attackFinished" at 0.5 s. Red units face Blue.
		/// </summary>
		public static T AddUnit<T>(string name, God god, Vector3 pos, EntityType type, bool withRenderer = true) where T : Unit
		{
			T unit = new GameObject(name).AddComponent<T>();
			unit.transform.position = pos;
			unit.OwnerGod = god;
			// The given type is OR'd with EntityType.Unit, so every unit also carries the Unit
			// flag.
			unit.Type = EntityType.Unit | type;
			// Only seat 0 faces +z; every other seat faces -z.
			unit.SetDirection(god.SeatNumber == 0 ? Vector3.forward : -Vector3.forward);
			if (withRenderer)
			{
				unit.gameObject.AddComponent<StandInUnitRenderer>().AnimEvents.AddRange(new[]
				{
					new StandInUnitRenderer.AnimEvent { AnimHash = AttackHash, EventName = "meleeAttack", Time = 0.3f },
					new StandInUnitRenderer.AnimEvent { AnimHash = AttackHash, EventName = "attackFinished", Time = 0.5f }
				});
			}
			return unit;
		}

		private static void _stats(Unit unit, float health, float damage, float range, float damageRadius)
		{
			unit.CurrentBattleStats.MaxHealth = health;
			unit.CurrentBattleStats.Damage = damage;
			unit.CurrentBattleStats.UnitAttackMaxRange = range;
			unit.CurrentBattleStats.DamageRadius = damageRadius;
		}

		/// <summary>
		/// Returns its argument so Build can register an entity and keep using it in the same
		/// expression.
		/// </summary>
		private T _add<T>(T entity) where T : Entity
		{
			this.Entities.Add(entity);
			return entity;
		}

		public static T GetGoal<T>(Unit unit)
		{
			// First throws InvalidOperationException when the unit has no goal of type T.
			return unit.GetGoalSelector().Goals.OfType<T>().First();
		}

		public static void SetTarget(Unit unit, Entity target)
		{
			GetGoal<AttackTargetedEntityGoal>(unit).SetTarget(target);
		}

		/// <summary>
		/// Claims a slot around the target as the goals that follow a target do, through
		/// BaseUnitGoal._updateSlot.
		/// </summary>
		public static UnitSlots.SlotToken ClaimSlot(Unit unit, Entity target)
		{
			// Calls the private static BaseUnitGoal._updateSlot with a null first argument, the
			// unit and the target; if no such method exists, GetMethod returns null and the call
			// throws.
			return (UnitSlots.SlotToken)typeof(BaseUnitGoal).GetMethod("_updateSlot", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, unit, target });
		}

		/// <summary>
		/// The orders after load: the archer is sent at the Red tower, and the runner plans its path
		/// to the Blue tower and claims a slot around it.
		/// </summary>
		public void Command()
		{
			SetTarget(this.Archer, this.RedTower);
			// The agent type is read only after SetFormationType, and the slot is claimed
			// afterwards, so these three steps keep this order.
			GetGoal<AttackEntityGoal>(this.Runner).SetFormationType(this.BlueTower.GetPos());
			this.RunnerAgentType = this.Runner.GetCachedAgentType();
			this.RunnerSlot = ClaimSlot(this.Runner, this.BlueTower);
		}

		public void PrintSummary()
		{
			Console.WriteLine("== Match ==");
			foreach (Entity entity in this.Entities)
			{
				// A destroyed entity prints "died" instead of its health.
				Console.WriteLine(string.Format("{0}: {1}", entity.name, entity.IsDestroyed() ? "died" : "health " + entity.Health));
			}
			Console.WriteLine("Blue Behemoth kills: " + this.Behemoth.Kills);
			Console.WriteLine("Red Fortify renderer: " + this.Fortify.Renderer.GetType().Name + ", beam: " + (this.Fortify.BeamTarget ? "on " + this.Fortify.BeamTarget.name : "off"));
			// The stored agent type is reported as "preferred" only when it equals the Wedge's
			// PrefferedAgentType.
			Console.WriteLine(string.Format("Red Runner: agent type {0} ({1}), slot at {2}, now at {3}", this.RunnerAgentType, this.RunnerAgentType == this.Wedge.PrefferedAgentType ? "preferred" : "fallback", this.RunnerSlot.Position, this.Runner.GetPos()));
		}
	}
}
