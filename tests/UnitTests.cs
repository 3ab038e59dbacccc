/*
 * Plays short matches between two gods to check unit combat: target choice, attack timing,
 * cooldowns across goal changes, splash damage and kill counts. It also covers beam timing, the
 * choice between agent-type paths and slot claiming around a tower. Each test clears the host,
 * places gods, units and towers through MatchScene and loads. It then steps fixed 1/60 s frames
 * and reads health, goals and positions. Grunts start at 10 health, and a default hit takes 1.
 */
using System.Linq;
using RALRENOR;
using RALRENOR.AI;
using RALRENOR.Entities;
using RALRENOR.Example;
using RALRENOR.Units;
using RALRENOR.Units.Goals;
using RALRENOR.Units.Renderers;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class UnitTests
{
	/// <summary>
	/// Set by _gods at the start of each test. xUnit makes a new instance for every test, so these
	/// never carry over.
	/// </summary>
	private God m_blue;
	private God m_red;

	private void _gods()
	{
		EngineHost.Clear();
		m_blue = MatchScene.AddGod("Blue", 0);
		m_red = MatchScene.AddGod("Red", 1);
	}

	private static void _run(float seconds)
	{
		// Steps seconds * 60 frames of 1/60 s each, so _run(0.25f) advances 15 frames.
		for (int i = 0; i < seconds * 60; i++)
		{
			EngineHost.Frame(1f / 60f);
		}
	}

	[Fact]
	public void AttackEntityGoal_TurnsToNearestUnitOnTie_HitsOnMeleeEventAfterFirstAttackTime()
	{
		_gods();
		Unit attacker = MatchScene.AddUnit<Unit>("A", m_blue, Vector3.zero, EntityType.Grunt);
		Tower tower = MatchScene.AddTower("T", m_red, new Vector3(0, 0, -1), 10);
		Unit foe = MatchScene.AddUnit<Unit>("F", m_red, new Vector3(1, 0, 0), EntityType.Grunt);
		EngineHost.Load();
		// Foe and tower are both 1 away. No hit has landed by 0.7 s and one has by 0.95 s. That
		// hit goes to the unit, which the attacker then faces along +x.
		_run(0.7f);
		Assert.Equal(10, foe.Health);
		_run(0.25f);
		Assert.Equal(9, foe.Health);
		Assert.Equal(10, tower.Health);
		Assert.True(attacker.GetForwardDirection().x > 0.99f);
	}

	[Fact]
	public void ADestroyedUnitLeavesTheEntityManager()
	{
		_gods();
		Unit wizard = MatchScene.AddUnit<Unit>("W", m_red, Vector3.zero, EntityType.Wizard);
		EngineHost.Load();
		// No frame runs after Destroy, so the unit's removal from the entity manager happens
		// within Destroy itself.
		Object.Destroy(wizard.gameObject);
		Assert.Empty(EntityManager.Instance.GetEntitiesOfGod(m_red, EntityType.Any, null));
	}

	[Theory]
	[InlineData(false, false, 3)]
	[InlineData(true, false, 2)]
	[InlineData(false, true, 2)]
	[InlineData(true, true, 2)]
	public void Splash_HitsFoesInRadius_InsideConeAndUpToVictimLimit_BehemothCountsKills(bool cone, bool limitVictims, int expectedKills)
	{
		_gods();
		Behemoth behemoth = MatchScene.AddUnit<Behemoth>("B", m_blue, Vector3.zero, EntityType.Behemoth);
		behemoth.AttackModifiers = AttackModifier.AreaOfEffect | (cone ? AttackModifier.Cone : 0);
		behemoth.CurrentKeywordStats.ConeDegrees = 90;
		behemoth.CurrentKeywordStats.LimitVictims = limitVictims;
		behemoth.CurrentBattleStats.MaxTargets = 2;
		behemoth.CurrentBattleStats.DamageRadius = 2;
		behemoth.CurrentBattleStats.Damage = 10;
		// Front is nearest at 1, against about 1.04 for Aside and 1.3 for Front2. Measured from
		// the direction of Front, Front2 is about 23 degrees off and Aside about 107 degrees off.
		// A 90 degree cone therefore leaves Aside out, and a victim limit of MaxTargets 2 also
		// stops at two.
		Unit[] foes =
		{
			MatchScene.AddUnit<Unit>("Aside", m_red, new Vector3(-1, 0, -0.3f), EntityType.Grunt),
			MatchScene.AddUnit<Unit>("Front", m_red, new Vector3(0, 0, 1), EntityType.Grunt),
			MatchScene.AddUnit<Unit>("Front2", m_red, new Vector3(0.5f, 0, 1.2f), EntityType.Grunt)
		};
		EngineHost.Load();
		_run(1.2f);
		// Damage 10 kills a grunt outright, so the number of foes hit equals the kills counted.
		Assert.Equal(expectedKills, foes.Count(f => f.IsDestroyed()));
		Assert.Equal(expectedKills, behemoth.Kills);
	}

	[Fact]
	public void Splash_BehemothOfAnAI_CountsNoKills()
	{
		EngineHost.Clear();
		// The owner is a disabled AIPlayer rather than a God. The foe still dies, but the
		// behemoth's Kills stays 0.
		AIPlayer ai = new GameObject("Blue").AddComponent<AIPlayer>();
		ai.enabled = false;
		m_red = MatchScene.AddGod("Red", 1);
		Behemoth behemoth = MatchScene.AddUnit<Behemoth>("B", ai, Vector3.zero, EntityType.Behemoth);
		behemoth.AttackModifiers = AttackModifier.AreaOfEffect;
		behemoth.CurrentBattleStats.DamageRadius = 2;
		behemoth.CurrentBattleStats.Damage = 10;
		Unit foe = MatchScene.AddUnit<Unit>("F", m_red, new Vector3(0, 0, 1), EntityType.Grunt);
		EngineHost.Load();
		_run(1.2f);
		Assert.True(foe.IsDestroyed());
		Assert.Equal(0, behemoth.Kills);
	}

	[Fact]
	public void AttackTargetedEntityGoal_AttacksOnlyItsTarget_BeforeNearerFoes()
	{
		_gods();
		Unit attacker = MatchScene.AddUnit<Unit>("A", m_blue, Vector3.zero, EntityType.Archer);
		attacker.CurrentBattleStats.UnitAttackMaxRange = 5;
		Unit near = MatchScene.AddUnit<Unit>("Near", m_red, new Vector3(0, 0, 2), EntityType.Grunt);
		Tower target = MatchScene.AddTower("T", m_red, new Vector3(0, 0, 4), 10);
		EngineHost.Load();
		// The target is set after Load. The tower at 4 lies within the range of 5, and the grunt
		// at 2 stays untouched even though it is nearer.
		MatchScene.SetTarget(attacker, target);
		_run(1f);
		Assert.Equal(9, target.Health);
		Assert.Equal(10, near.Health);
		Assert.Same(target, ((ITargetEntityGoal)attacker.GetGoalSelector().CurrentGoal).Target);
	}

	[Fact]
	public void Cooldown_CarriesOverFromAttackEntityGoalToTargetedGoal()
	{
		_gods();
		Unit attacker = MatchScene.AddUnit<Unit>("A", m_blue, Vector3.zero, EntityType.Grunt);
		attacker.CurrentBattleStats.TimeToFirstAttack = 0.1f;
		attacker.CurrentBattleStats.TimeBetweenAttacks = 2;
		Unit first = MatchScene.AddUnit<Unit>("First", m_red, new Vector3(0, 0, 0.5f), EntityType.Grunt);
		Tower later = MatchScene.AddTower("Later", m_red, new Vector3(0, 0, -1), 10);
		EngineHost.Load();
		_run(0.8f);
		Assert.Equal(9, first.Health);
		// The first hit lands between 0.1 and 0.8 s, so the 2 s cooldown ends between 2.1 and 2.8
		// s. The tower takes no hit by 1.6 s and one by 3.1 s, even though TimeToFirstAttack is
		// only 0.1.
		MatchScene.SetTarget(attacker, later);
		_run(0.8f);
		Assert.Equal(10, later.Health);
		_run(1.5f);
		Assert.Equal(9, later.Health);
		Assert.Equal(9, first.Health);
	}

	[Fact]
	public void Cooldown_CarriesOverFromTargetedGoalBackToAttackEntityGoal()
	{
		_gods();
		Unit attacker = MatchScene.AddUnit<Unit>("A", m_blue, Vector3.zero, EntityType.Grunt);
		attacker.CurrentBattleStats.TimeToFirstAttack = 0.1f;
		attacker.CurrentBattleStats.TimeBetweenAttacks = 2;
		Tower tower = MatchScene.AddTower("T", m_red, new Vector3(0, 0, 1), 10);
		EngineHost.Load();
		MatchScene.SetTarget(attacker, tower);
		_run(0.8f);
		Assert.Equal(9, tower.Health);
		// Clearing the target falls back to AttackEntityGoal on the same tower. That goal still
		// waits out the cooldown from the hit before 0.8 s: no hit by 2.3 s, the next one by 3.3
		// s.
		MatchScene.SetTarget(attacker, null);
		_run(1.5f);
		Assert.Equal(9, tower.Health);
		Assert.IsType<AttackEntityGoal>(attacker.GetGoalSelector().CurrentGoal);
		_run(1f);
		Assert.Equal(8, tower.Health);
	}

	[Fact]
	public void AttackEntityGoal_TargetLostMidSwing_MissesAndEndsAfterTheSwing()
	{
		_gods();
		Unit attacker = MatchScene.AddUnit<Unit>("A", m_blue, Vector3.zero, EntityType.Grunt);
		Unit foe = MatchScene.AddUnit<Unit>("F", m_red, new Vector3(0, 0, 1), EntityType.Grunt);
		foe.CurrentBattleStats.UnitAttackMaxRange = 0.5f;
		EngineHost.Load();
		_run(0.6f);
		AttackEntityGoal goal = MatchScene.GetGoal<AttackEntityGoal>(attacker);
		// After 0.6 s, more than 0.5 s remains until the next attack. Killing the foe directly now
		// keeps the goal current for a while, and 0.6 s later the goal has ended with no further
		// damage.
		Assert.True(goal.TimeUntilNextAttack > 0.5f);
		foe.TakeDamage(m_blue, foe.GetPos(), 10, false, 0, 0, EntityType.Grunt);
		_run(0.1f);
		Assert.Same(goal, attacker.GetGoalSelector().CurrentGoal);
		_run(0.5f);
		Assert.Equal(0, foe.Health);
		Assert.Null(attacker.GetGoalSelector().CurrentGoal);
	}

	[Fact]
	public void ArcReactorAttackGoal_OnDummyRenderer_BeamsBeforeEachHit_StaysOnBetweenHits_StopsWhenTargetDies()
	{
		_gods();
		FortifyAttacker fortify = MatchScene.AddUnit<FortifyAttacker>("F", m_red, Vector3.zero, EntityType.FortifyAttacker, false);
		fortify.CurrentBattleStats.UnitAttackMaxRange = 3.5f;
		fortify.CurrentBattleStats.Damage = 4;
		Tower tower = MatchScene.AddTower("T", m_blue, new Vector3(0, 0, -3), 8);
		EngineHost.Load();
		// beamAt and hitAt record the time of the first frame the beam points at the tower and the
		// first frame its health drops. offBetweenHits turns true if the beam leaves the tower
		// while it sits at 4 health, between the two hits.
		float beamAt = -1, hitAt = -1;
		bool offBetweenHits = false;
		for (int i = 0; i < 120; i++)
		{
			EngineHost.Frame(1f / 60f);
			beamAt = beamAt < 0 && fortify.BeamTarget == tower ? Time.time : beamAt;
			hitAt = hitAt < 0 && tower.Health < 8 ? Time.time : hitAt;
			offBetweenHits |= tower.Health == 4 && fortify.BeamTarget != tower;
		}
		Assert.IsType<DummyUnitRenderer>(fortify.Renderer);
		// Damage 4 against 8 health takes two hits within the 120 frames (2 s), and the beam comes
		// on about half a second before the first hit.
		Assert.InRange(hitAt - beamAt, 0.45f, 0.55f);
		Assert.False(offBetweenHits);
		Assert.True(tower.IsDestroyed());
		Assert.Null(fortify.BeamTarget);
	}

	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 0)]
	public void SetFormationType_TakesPreferredPath_UnlessFallbackPathHasNoLength(bool toOwnPosition, int expectedAgentType)
	{
		EngineHost.Clear();
		MatchScene match = MatchScene.Build();
		EngineHost.Load();
		// Aiming at the runner's own position gives a fallback path with no length, and the runner
		// then takes agent type 0. Toward the Blue tower it keeps type 1, which the next theory's
		// ratios show to be the preferred type.
		MatchScene.GetGoal<AttackEntityGoal>(match.Runner).SetFormationType(toOwnPosition ? match.Runner.GetPos() : match.BlueTower.GetPos());
		Assert.Equal(expectedAgentType, match.Runner.GetCachedAgentType());
	}

	[Theory]
	[InlineData(3, -4, 0)]
	[InlineData(2.5f, -4.5f, 1)]
	public void SetFormationType_KeepsPreferredPathUnder1Point3TimesFallbacks_ElseTakesFallback(float x, float z, int expectedAgentType)
	{
		EngineHost.Clear();
		MatchScene match = MatchScene.Build();
		// straight 4.24 to the Blue tower; through (3, -4) 6 (1.41 times), through (2.5, -4.5) 5.1 (1.2 times)
		NavMesh.AgentTypePoints[match.Wedge.PrefferedAgentType] = new[] { new Vector3(x, 0, z) };
		EngineHost.Load();
		MatchScene.GetGoal<AttackEntityGoal>(match.Runner).SetFormationType(match.BlueTower.GetPos());
		Assert.Equal(expectedAgentType, match.Runner.GetCachedAgentType());
	}

	[Fact]
	public void UpdateSlot_ClaimsNearestFreeSlotInRange_AndWalksThere()
	{
		_gods();
		Tower tower = MatchScene.AddTower("T", m_red, Vector3.zero, 10);
		Unit first = MatchScene.AddUnit<Unit>("First", m_blue, new Vector3(4, 0, 0), EntityType.Grunt);
		Unit second = MatchScene.AddUnit<Unit>("Second", m_blue, new Vector3(4, 0, 0.1f), EntityType.Grunt);
		Unit far = MatchScene.AddUnit<Unit>("Far", m_blue, new Vector3(7, 0, 0), EntityType.Grunt);
		EngineHost.Load();
		UnitSlots.SlotToken slot = MatchScene.ClaimSlot(first, tower);
		UnitSlots.SlotToken next = MatchScene.ClaimSlot(second, tower);
		// The tower is at the origin. First, at 4 along x, gets the slot at 1.2 straight toward
		// it. Second, at almost the same spot, gets another slot off toward +x +z. Far, at 7, is
		// out of range and gets none.
		Assert.True(slot.Position == new Vector3(1.2f, 0, 0));
		Assert.True(next.Position.x > 0.8f && next.Position.z > 0.8f);
		Assert.Null(MatchScene.ClaimSlot(far, tower));
		_run(1.5f);
		// Claiming also sets the unit walking, and within 1.5 s it stands exactly on its slot.
		Assert.True(first.GetPos() == slot.Position);
	}
}
