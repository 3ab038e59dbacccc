/*
 * Tests the AI's defence choice and the adapters it reads the game through. Most tests go through
 * _think, which rebuilds an AIScene, lets the test change it before loading and runs one 60 Hz
 * frame so the AI thinks once. They then read the candidates that think recorded in
 * DefenseBattleSimAction.DebugStats and the action the AI kept as BestAction. The last two tests
 * build the scene by hand to check spawn rules, region numbering, wrappers, target indices and
 * formation offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALRENOR;
using RALRENOR.AI;
using RALRENOR.Example;
using RALRENOR.Units;
using UnityEngine;
using Xunit;

public class AITests
{
	/// <summary>
	/// Clearing the host and nulling DebugStats first means each call sees only its own think, so a
	/// test can expect null when no defence was weighed. Setup runs before Load so its changes are
	/// in place when the scene's objects start.
	/// </summary>
	private static AIScene _think(Action<AIScene> setup = null)
	{
		EngineHost.Clear();
		DefenseBattleSimAction.DebugStats = null;
		AIScene scene = AIScene.Build();
		setup?.Invoke(scene);
		EngineHost.Load();
		EngineHost.Frame(1f / 60f);
		return scene;
	}

	private static List<CardName> _candidateCards()
	{
		return DefenseBattleSimAction.DebugStats.SelectMany(s => s.Actions).Select(a => a.Card).ToList();
	}

	[Fact]
	public void AIPlayer_Thinks_OffersEachKindOfDefenceOnce_ChoosesTheOneKeepingMostTowerHealth()
	{
		AIScene scene = _think();
		List<AITactics.BattleSimStats> stats = DefenseBattleSimAction.DebugStats;
		// a bomber on the menacing Blue Archer, Fortify at each of Red's 9 entities, ranged spots
		Assert.Contains(stats, s => s.Actions.Count == 1 && s.Actions[0].Card == CardName.Bomber && s.Actions[0].Position == scene.Match.Archer.GetPos());
		Assert.Equal(9, stats.Count(s => s.Actions[0].Card == CardName.Fortify));
		Assert.Contains(stats, s => s.Actions[0].Card == CardName.Archer);
		// Each candidate's actions are joined into a card, position and time key; equal counts of
		// keys and candidates mean no candidate was offered twice.
		Assert.Equal(stats.Count, stats.Select(s => string.Join(";", s.Actions.Select(a => a.Card + "" + a.Position + a.Time))).Distinct().Count());

		BattleSimAction best = scene.AI.BestAction;
		Assert.Equal(CardName.Bomber, best.Card);
		Assert.Equal(scene.Wizard.GetPos(), best.Position);
		Assert.Equal(20, stats.Max(s => s.TowerHealth));
		Assert.True(best.Weight > 0);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void Defence_IsNotCalculatedBeforeWarOrWhenDisabled(bool beforeWar)
	{
		AIScene scene = _think(s =>
		{
			// With true the AI is still preparing for war with defence enabled; with false the war
			// is on but defence is switched off. Both must skip the defence simulation.
			s.AI.State = beforeWar ? God.GodState.PrepareForWar : God.GodState.War;
			s.AI.TacticsData.BrainOptions.DisableDefense = !beforeWar;
		});
		Assert.Null(DefenseBattleSimAction.DebugStats);
		Assert.Null(scene.AI.BestAction);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AIPlayer_ReportsNoChoice_AfterTheWarEnds_OrWhenTheBestWeightIsZero(bool warEnds)
	{
		AIScene scene = _think();
		Assert.NotNull(scene.AI.BestAction);
		// The first think chose something; then either the round ends or a minimum weight of 1000
		// leaves nothing above it, and waiting one ThinkInterval lets the AI think again and drop
		// its choice.
		if (warEnds)
		{
			scene.AI.State = God.GodState.RoundOver;
		}
		else
		{
			scene.AI.TacticsData.WeightDefenseMin = 1000;
		}
		EngineHost.Frame(scene.AI.TacticsData.ThinkInterval);
		Assert.Null(scene.AI.BestAction);
	}

	[Fact]
	public void MenaceWhereTheAIMayNotSpawn_GetsNoMeleeCandidate()
	{
		// the Blue Archer, still a menace to Red's tower, stands in Blue's region
		AIScene scene = _think(s => s.Match.Archer.transform.position = new Vector3(-5, 0, -1));
		Assert.DoesNotContain(DefenseBattleSimAction.DebugStats, s => s.Actions.Exists(a => a.Card == CardName.Bomber && a.Position == scene.Match.Archer.GetPos()));
	}

	[Theory]
	[InlineData(0.4f, false)]
	[InlineData(0.5f, true)]
	public void AntiMenaceRangedCandidate_IsOfferedOnlyAtSkillLevelsWhereItsActionIsEnabled(float skillLevel, bool offered)
	{
		// the Blue Wizard menaces Red's tower with no Red unit within MenaceRange of it; the spot is jittered by up to 1 a side
		AIScene scene = _think(s =>
		{
			s.AI.SkillLevel = skillLevel;
			s.Wizard.transform.position = new Vector3(-9, 0, 13);
		});
		// A spot moved by 1 on each of two axes lies √2 ≈ 1.41 from the Wizard, inside the 1.5
		// bound, so any jittered spot still counts. Skill 0.4 and 0.5 fall on either side of the
		// threshold checked in the next tests.
		Assert.Equal(offered, DefenseBattleSimAction.DebugStats.Exists(s => s.Actions[0].Card == CardName.Archer && Vector3.Distance(s.Actions[0].Position, scene.Wizard.GetPos()) < 1.5f));
	}

	[Fact]
	public void TowerDamagedByANonMovingEnemy_GetsRangedCandidatesAgainstIt()
	{
		AIScene scene = _think(s => s.Wizard.CurrentBattleStats.MaxSpeed = 0);
		// the spawnable point farthest from the Wizard within the Archer's range (8)
		Assert.Contains(DefenseBattleSimAction.DebugStats, s => s.Actions.Count == 1 && s.Actions[0].Card == CardName.Archer && s.Actions[0].Position == new Vector3(-10, 0, 10));
		// the bomber on the menacing Blue Archer is still offered
		Assert.Contains(DefenseBattleSimAction.DebugStats, s => s.Actions.Count == 1 && s.Actions[0].Card == CardName.Bomber && s.Actions[0].Position == scene.Match.Archer.GetPos());
	}

	[Fact]
	public void CardsAtTheirReserveLimit_OrSpellsAboveTheMagicPool_AreNotOffered()
	{
		// Red already has one bomber; Fortify costs 4
		_think(s =>
		{
			s.AI.TacticsData.CommonData.BattleSimInfo.GetEntityInfos(CardName.Bomber).ReserveLimit = 1;
			s.AI.MagicPool = 3.5f;
		});
		// A limit of 1 against Red's one bomber and a pool of 3.5 below Fortify's cost of 4 remove
		// both cards, while Archer, limited by neither, stays.
		Assert.DoesNotContain(CardName.Bomber, _candidateCards());
		Assert.DoesNotContain(CardName.Fortify, _candidateCards());
		Assert.Contains(CardName.Archer, _candidateCards());

		// Red has no archer; a ranged card at its limit is offered nowhere
		_think(s => s.AI.TacticsData.CommonData.BattleSimInfo.GetEntityInfos(CardName.Archer).ReserveLimit = 0);
		Assert.DoesNotContain(CardName.Archer, _candidateCards());
	}

	[Fact]
	public void ActionsBelowTheirSkill_AreDisabled_WeightsUnderTheMinimum_AreZero()
	{
		TacticsGameData data = AIScene.LoadTacticsData();
		Assert.True(data.IsActionDisabled(ActionType.DefFromWizardByArcher, 0.4f));
		Assert.False(data.IsActionDisabled(ActionType.DefFromWizardByArcher, 0.5f));

		AIScene scene = _think();
		BattleSimAction best = scene.AI.BestAction;
		// Weight follows the tactics data at the time it is read: raising the multiplier to 2
		// doubles it, and a minimum set 0.1 above the weight first read makes it read 0.
		float weight = best.Weight;
		scene.AI.TacticsData.WeightDefenseMult = 2;
		Assert.Equal(2 * weight, best.Weight);
		scene.AI.TacticsData.WeightDefenseMin = weight + 0.1f;
		Assert.Equal(0, best.Weight);
	}

	[Fact]
	public void RegionManager_AllowsSpawningInUnownedOrOwnRegions_NumbersRegionsByFirstQuery()
	{
		EngineHost.Clear();
		AIScene scene = AIScene.Build();
		var regions = new GameRegionManager(scene.AI.Map, new RegionGroundTester());
		Assert.True(regions.CanSpawn(scene.AI, new Vector3(0, 0, 8)));
		Assert.True(regions.CanSpawn(scene.AI, new Vector3(0, 0, 2)));
		Assert.False(regions.CanSpawn(scene.AI, new Vector3(0, 0, -5)));
		Assert.False(regions.CanSpawn(scene.AI, new Vector3(50, 0, 0)));
		// Ids follow the order of these GetRegionId queries: (0,0,-5), asked first, gets 0,
		// (0,0,8) gets 1, and (3,0,-2) gets 0 again, so it lies in the first region. A point off
		// the map gives -1.
		Assert.Equal(0, regions.GetRegionId(new Vector3(0, 0, -5)));
		Assert.Equal(1, regions.GetRegionId(new Vector3(0, 0, 8)));
		Assert.Equal(0, regions.GetRegionId(new Vector3(3, 0, -2)));
		Assert.Equal(-1, regions.GetRegionId(new Vector3(50, 0, 0)));
	}

	[Fact]
	public void Wrappers_AreOnePerLiveGodAndEntity_TargetsBecomeIndices_FormationsKeepOffsets()
	{
		EngineHost.Clear();
		AIScene scene = AIScene.Build();
		// The slot sits at local (1,0,-2) under the Wedge, which then moves to (4,0,3), putting
		// the slot at world (5,0,1). The formation cache must still return the local (1,0,-2).
		var slot = new GameObject("Slot");
		slot.transform.SetParent(scene.Match.Wedge.transform);
		slot.transform.localPosition = new Vector3(1, 0, -2);
		scene.Match.Wedge.transform.position = new Vector3(4, 0, 3);
		EngineHost.Load();
		scene.Match.Command();
		EngineHost.Frame(1f / 60f);

		IGod red = GodMapper.Instance.GetIGod(scene.AI);
		IGod blue = red.GetOpponent();
		Assert.Same(red, GodMapper.Instance.GetIGod(scene.AI));
		Assert.Same(scene.Match.Blue, blue.GetGameGod);
		Assert.Same(red, blue.GetOpponent());

		var entities = new GameEntityManager();
		List<TestEntity> blues = entities.GetEntitiesOfGod(blue);
		List<TestEntity> reds = entities.GetEntitiesOfGod(red);
		Assert.Equal(blues, entities.GetEntitiesOfGod(blue));
		var patcher = new EntityTargetPatcher();
		blues.ForEach(e => patcher.AddEntity(scene.Match.Blue, e.Entity, e));
		reds.ForEach(e => patcher.AddEntity(scene.AI, e.Entity, e));
		patcher.PatchTargets();
		TestEntity archer = blues.Find(e => e.Entity == scene.Match.Archer);
		// After PatchTargets, the Blue Archer's TargetIdx is an index into Red's list that lands
		// on the Red tower. Red's first entity has no target and gets -1.
		Assert.Same(scene.Match.RedTower, reds[archer.RuntimeData.TargetIdx].Entity);
		Assert.Equal(-1, reds[0].RuntimeData.TargetIdx);

		Assert.Equal(new Vector3(1, 0, -2), new FormationCache(FormationManager.Instance).GetFormationPos(scene.Match.Wedge)[0]);
	}
}
