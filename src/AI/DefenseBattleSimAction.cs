using System.Collections.Generic;
using RALRENOR.AI.Sim;
using RALRENOR.Units.Data;
using UnityEngine;
using Action = RALRENOR.AI.Sim.SimAction;
using ActionList = System.Collections.Generic.List<RALRENOR.AI.Sim.SimAction>;

namespace RALRENOR.AI {
    /// <summary>
    /// Builds defensive candidates (melee on menaces, tower defence against the top damager,
    /// spells, ranged placements) and scores them all in one bulk run.
    /// </summary>
    public class DefenseBattleSimAction : BattleSimAction {
        // in tuning mode, we want to log the stats from one of the battlesims we runs
        public static List<AITactics.BattleSimStats> DebugStats = null;

        /// <summary>
        /// Upper bound on pooled action lists per Calculate; it sizes both the list pool and the
        /// candidate list.
        /// </summary>
        private const int MAX_ACTIONS = 100;

        private readonly RALRENOR.AI.Sim.SimGameInfo m_gameInfo;
        
        // the ranged cards that we look at when deciding what to cast to defend a tower.
        // also the ranged cards we look at when deciding whether an enemy menace is at risk
        private List<CardName> m_rangedCards;

        /// <summary>
        /// Pooled lists are reset at the start of each Calculate, so lists handed to the bulk
        /// tester are reused on the next call.
        /// </summary>
        private StaticPool<ActionList> m_simActionPool = new StaticPool<ActionList>(() => new ActionList(3), MAX_ACTIONS);
        private List<Vector3> m_points = new List<Vector3>(10);
        private List<Vector3> m_positions = new List<Vector3>(10);
        private List<float> m_times = new List<float>(10);
        private List<ActionList> m_calculateActionsLists = new List<ActionList>(MAX_ACTIONS);
        
        public DefenseBattleSimAction(IGod god, AITactics tactics, float skillLevel) : base(god, tactics, skillLevel) {}

        /// <summary>
        /// Weights below TacticsData.WeightDefenseMin drop to zero; higher weights are scaled by
        /// WeightDefenseMult.
        /// </summary>
        public override float Weight {
            get {
                var weight = base.Weight;

                if (weight >= TacticsData.WeightDefenseMin) {
                    return weight * TacticsData.WeightDefenseMult;
                }
                else {
                    return 0.0f;
                }
            }
        }

        public override void Calculate() {

            // No defence is computed before the war starts or when it is disabled in the brain
            // options; DebugStats is then left as it was.
            if (!m_god.WarBegun() || m_tactics.Data.BrainOptions.DisableDefense) {
                return; // don't calculate defense
            }

            // Must run before any GetObject call in this pass so every list comes from a fresh
            // cycle.
            m_simActionPool.Reset();
            m_rangedCards = _getRangedDefCards();
            // Cards already at their reserve limit are never offered as candidates.
            m_rangedCards.RemoveAll(m_atReserveLimitPredicate);

            m_battleSimParam.God = m_god;
            m_battleSimParam.GameInfo = m_tactics.GameInfo;
            m_battleSimParam.StartEntities = _createStartEntities();
            m_battleSimParam.SimTime = m_tactics.Data.BattleSimData.DefSimTime;

            // The tester is reset with the finished parameters before any Add call, so candidates
            // from the last pass don't carry over.
            m_bulkTester.Reset(m_battleSimParam);
            
            var battleStats = AICache.BattleStatsTrackerPool.GetObject();
            battleStats.Reset();
            
            float lifeSpawnMult;
            BattleSim defenseNormalizedSim;
            RALRENOR.Util.ILogger logger = null;
            
            // The normalization sim fills battleStats, which the damaged-tower and damager queries
            // below read.
            m_tactics.WeightBattleSimNormalization(m_battleSimParam, out lifeSpawnMult, out defenseNormalizedSim, battleStats, logger, m_entityPool);

            List<CardName> meleeCards = AIUtil.GetMeleeCards(TacticsData, m_god);
            meleeCards.RemoveAll(m_atReserveLimitPredicate);
            
            List<ActionList> actionsLists = m_calculateActionsLists;
            actionsLists.Clear();
            // Builds one single-unit melee candidate per menace and melee card, cast at once on
            // the menace position where spawning is allowed.
            foreach (TestEntity menace in m_tactics.GetMenaces(m_god.GetOpponent())) {
                foreach (CardName card in meleeCards) {
                    if (m_tactics.CanSpawnAtPos(m_god, menace.Position)) {
                        ActionList actions = m_simActionPool.GetObject();
                        actions.Clear();

                        actions.Add(_createSimAction(card, menace.Position, 0));
                        actionsLists.Add(actions);
                    }
                }
            }

            // Null when no tower was damaged; the tower-defence branch is then skipped and spells
            // only get Fortify points.
            TestEntity attackedTower = battleStats.GetMostDamagedTower(m_god);
            if (attackedTower != null) {
                TestEntity damager = battleStats.WhoDamagedMost(attackedTower);
                // A damager with positive max speed moves toward the tower, so casts are timed to
                // its path; a non-moving one is only assassinated from range.
                if (damager.AttackBattleStats.MaxSpeed > 0) {
                    _addTowerDefVsMobileUnit(battleStats, damager, attackedTower, meleeCards, m_battleSimParam, actionsLists);
                    // that call has added every list, the menace candidates included
                    actionsLists.Clear();
                }
                else {
                    _addTowerDefVsNonmobileUnit(damager);
                }
            }

            // the menace candidates, when no mobile damager's branch has added them
            foreach (ActionList actions in actionsLists) {
                m_bulkTester.Add(actions);
            }
            
            _addDefensiveSpells(attackedTower);
            _addRangedDefense();
            
            // *********** BULK TEST ***********
            m_bulkTester.Run("Defense", m_skillLevel);
            DebugStats = m_bulkTester.DebugStats;
        }

        /// <summary>
        /// Fortify is offered at every own entity; other castable spells only at the most damaged
        /// tower, and not at all when there is none.
        /// </summary>
        private void _addDefensiveSpells(TestEntity attackedTower) {
            List<CardName> spells = AIUtil.GetSpellCards(m_tactics, m_god);
            spells.RemoveAll(m_cantCastSpellPredicate);

            for (int idx = 0; idx < spells.Count; ++idx) {
                var card = spells[idx];
                m_points.Clear();

                // calculate where we want to cast the spell
                if (card == CardName.Fortify) {
                    // add all of our entities
                    var entities = m_tactics.GetEntities(m_god, EntityType.Any);
                    foreach (var entity in entities) {
                        m_points.Add(entity.Position);
                    }
                }
                else if (attackedTower != null) {
                    // any other defensive cards go here
                    m_points.Add(attackedTower.Position);
                }

                for (int pointIdx = 0; pointIdx < m_points.Count; ++pointIdx) {
                    Vector3 point = m_points[pointIdx];
                    m_bulkTester.Add(card, point, 0);
                }
            }
        }

        /// <summary>
        /// Offers each ranged card at a spot within its max attack range of the stationary damager;
        /// cards with no spot are skipped.
        /// </summary>
        private void _addTowerDefVsNonmobileUnit(TestEntity damager) {
            foreach (var card in m_rangedCards) {
                UnitBattleStats battleStats = m_tactics.Data.GetBattleStats(card);
                Vector3? spot = m_tactics.GoodRangedAssassinationSpot(m_god, damager.GetPos(), battleStats.UnitAttackMaxRange);
                if (spot != null) {
                    m_bulkTester.Add(card, spot.Value, 0);                    
                }               
            }
        }

        /// <summary>
        /// Builds timed melee and ranged-plus-melee candidates along the damager's predicted path,
        /// removes duplicates and adds them to the tester.
        /// </summary>
        private void _addTowerDefVsMobileUnit(
            BattleStatsTracker stats,
            TestEntity damager,
            TestEntity tower,
            List<CardName> meleeCards,
            AITactics.BattleSimParam param,
            List<ActionList> actionsLists) {

            // Times here are seconds from now; spawnTime is the delay before a cast unit can act.
            float spawnTime = TacticsData.SpawnDuration;

            // how long till the damager gets in range of the tower
            float timeTillInRange = stats.GetTimeOfInRange(damager, tower);

            // how long till the damager first attacks the tower, less the spawn time and a small margin
            float timeTillAttack = stats.GetTimeOfFirstAttack(damager, tower) - spawnTime - 0.3f;

            // ranged defense cards
            var rangedDefCards = _getRangedDefCards();
            rangedDefCards.RemoveAll(m_atReserveLimitPredicate);

            for (int meleeCardIdx = 0; meleeCardIdx < meleeCards.Count; ++meleeCardIdx) {
                
                var meleeCard = meleeCards[meleeCardIdx];
                float magicPool = m_god.MagicPool;
                // The timing uses the full per-cast count, so a card casting several units waits
                // until all can be paid for.
                int numPerCast = m_battleSimInfo.GetEntityInfos(meleeCard).NumPerCast;

                // how long until we can cast this melee unit
                float timeTillMeleeCast = AIUtil.TimeTillCast(m_tactics, m_god, meleeCard, numPerCast, ref magicPool);

                // how long until the minimum amount of time to stop the attacker from destroying the tower
                float timeTillDef = Mathf.Max(timeTillAttack, timeTillMeleeCast);

                // how long until we have to cast on the damager to kill him in time
                float timeTillKill = Mathf.Max(timeTillInRange - spawnTime, timeTillMeleeCast);

                // how long until the damager is at position at the time of the meleeCast
                Vector3 posAtCast = stats.GetEntityPosAtTime(damager, timeTillMeleeCast);
                // where the melee unit will be when we reach our damager (moving towards DamagerPosAtCast)
                Vector3 posPostCast = stats.GetEntityPosAtTime(damager, timeTillMeleeCast + spawnTime);
                // "kill" the damager by standing on the tower
                Vector3 posAtDef = stats.GetEntityPosAtTime(damager, timeTillDef);
                // "kill" the damager from afar
                Vector3 posKill = stats.GetEntityPosAtTime(damager, timeTillKill + spawnTime);

                // These four positions line up by index with the four times added to m_times
                // below.
                m_positions.Clear();
                m_positions.Add(posAtCast);       // Blind def
                m_positions.Add(posPostCast);     // Minimum threat
                m_positions.Add(posAtDef);        // Delayed defense
                m_positions.Add(posKill);         // Aggressive defense

                // if the damager passes near a rage totem, also try spawning within it
                Vector3? totemPos = m_tactics.GetPointWithinRageTotem(m_god, posPostCast);
                // The totem point is only added when it differs from posPostCast, so there is no
                // duplicate candidate.
                if (totemPos.HasValue && totemPos != posPostCast) {
                    m_positions.Add(totemPos.Value);
                }

                m_times.Clear();
                m_times.Add(timeTillMeleeCast);
                m_times.Add(timeTillMeleeCast);
                m_times.Add(timeTillDef);
                m_times.Add(timeTillKill);
                // The fifth time is always present, but it is only read when the totem position
                // made the list five long.
                m_times.Add(timeTillMeleeCast); // used only when a rage totem position was added

                // melee casting
                for (int posIdx = 0; posIdx < m_positions.Count; ++posIdx) {
                    // Taken from the pool but not used further here.
                    var meleeTestCase = AICache.SimTestCasePool.GetObject();
                    meleeTestCase.Reset();

                    var actions = m_simActionPool.GetObject();
                    actions.Clear();

                    // snap to the closest attack point
                    Vector3 pos = m_positions[posIdx];

                    Vector3? attackPoint = m_tactics.GetClosestAttackPoint(m_god, pos);
                    // The pooled list is already taken, so skipping here just leaves it unused for
                    // this pass.
                    if (!attackPoint.HasValue)
                        continue; // we cannot spawn here

                    pos = attackPoint.Value;

                    float time = m_times[posIdx];

                    // don't overlap with the post-defense simulation
                    if (time < param.SimTime - spawnTime) {
                        // bombers are only cast right away
                        if (meleeCard != CardName.Bomber || !(time > 0.2f)) {
                            for (int i = 0; i < numPerCast; ++i) {
                                actions.Add(_createSimAction(meleeCard, pos, time));    
                            }

                            actionsLists.Add(actions);
                        }
                    }
                }
            }

            // ranged casting
            for (int rangedCardIdx = 0; rangedCardIdx < rangedDefCards.Count; ++rangedCardIdx) {

                var rangedCard = rangedDefCards[rangedCardIdx];

                for (int meleeCardIdx = 0; meleeCardIdx < meleeCards.Count; ++meleeCardIdx) {

                    var meleeCard = meleeCards[meleeCardIdx];

                    // all of this is the same as the melee code above
                    float magicPool = m_god.MagicPool;
                    // Only the melee count matters here; the ranged card is always timed as a
                    // single unit.
                    int otherNumPerCast = m_battleSimInfo.GetEntityInfos(meleeCard).NumPerCast;

                    // how long until we can cast this unit to assassinate
                    float timeTillRangedCast = AIUtil.TimeTillCast(m_tactics, m_god, rangedCard, 1, ref magicPool);

                    // how long until we can cast this melee unit
                    float timeTillMeleeCast = AIUtil.TimeTillCast(m_tactics, m_god, meleeCard, otherNumPerCast, ref magicPool);

                    // how long until the minimum amount of time to stop the attacker from destroying the tower
                    float timeTillDef = Mathf.Max(timeTillAttack, timeTillMeleeCast);

                    // how long until the damager is at position at the time of the melee
                    Vector3 posAtMeleeCast = stats.GetEntityPosAtTime(damager, timeTillMeleeCast);
                    // where the melee unit will be when we reach our damager (moving towards DamagerPosAtMeleeCast)
                    Vector3 posPostMeleeCast = stats.GetEntityPosAtTime(damager, timeTillMeleeCast + spawnTime);
                    // "kill" the damager by standing on the tower
                    Vector3 posAtDef = stats.GetEntityPosAtTime(damager, timeTillDef);

                    m_positions.Clear();
                    m_positions.Add(posAtMeleeCast);       // Blind def
                    m_positions.Add(posPostMeleeCast);     // Ranged defense
                    m_positions.Add(posAtDef);             // Melee def

                    m_times.Clear();
                    m_times.Add(timeTillMeleeCast);
                    m_times.Add(timeTillMeleeCast);
                    m_times.Add(timeTillDef);
                    
                    for (int posIdx = 0; posIdx < m_positions.Count; ++posIdx) {
                        Vector3 meleePos = m_positions[posIdx];

                        // Taken from the shared SimActionListPool, not from m_simActionPool.
                        var meleeAssassinTestCase = AICache.SimActionListPool.GetObject();
                        meleeAssassinTestCase.Clear();

                        Vector3? attackPoint = m_tactics.GetClosestAttackPoint(m_god, meleePos);
                        if (!attackPoint.HasValue)
                            continue; // we cannot spawn here

                        var simAction = _getRangedAction(rangedCard, tower, timeTillRangedCast);
                        if (simAction != null) {
                            EntityType rangedType = m_tactics.GetEntityType(rangedCard);

                            // if this is a good place to assassinate, then add the melee call
                            if (m_tactics.CountEntitiesWithinRange(m_god, rangedType, simAction.Position, 2) <= 3) {
                                meleeAssassinTestCase.Add(simAction);
                                
                                meleePos = attackPoint.Value;

                                // don't overlap with the post-defense simulation
                                if (m_times[posIdx] < param.SimTime - spawnTime) {
                                    for (int i = 0; i < otherNumPerCast; ++i) {
                                        meleeAssassinTestCase.Add(_createSimAction(meleeCard, meleePos, m_times[posIdx]));
                                    }

                                    actionsLists.Add(meleeAssassinTestCase);
                                }
                            }
                        }
                    }
                }
            }

            // sort so we can look at dupes
            actionsLists.Sort(m_simActionComparison);

            // take out dupes
            for (int listIdx = 0; listIdx < actionsLists.Count - 1;) {
                var thisList = actionsLists[listIdx];
                var nextList = actionsLists[listIdx + 1];

                bool equal = m_simActionComparer.Compare(thisList, nextList) == 0;

                if (equal) {
                    // remove
                    actionsLists.RemoveAt(listIdx + 1);
                }
                else {
                    // don't
                    listIdx++;
                }
            }

            for (int ndx = 0; ndx < actionsLists.Count; ++ndx) {
                var actionsList = actionsLists[ndx];
                m_bulkTester.Add(actionsList);
            }
        }

        public string LogFilename { get; set; }

        /// <summary>
        /// For each ranged card it offers a tower-front spot and a midpoint spot per tower, plus
        /// one anti-menace spot; null results are skipped.
        /// </summary>
        private void _addRangedDefense() {
            var towers = m_tactics.GetTowers(m_god);
            foreach (CardName card in m_rangedCards) {
                for (var towerIndex = 0; towerIndex < towers.Count; towerIndex++) {
                    var tower = towers[towerIndex];

                    // A shared static buffer; it is cleared and refilled for each tower.
                    var actionsToAdd = s_addRangedDefense_actions;
                    actionsToAdd.Clear();

                    // ********* ACTION 1 - ATTACK DAMAGER ***********
                    actionsToAdd.Add(_getRangedAction(card, tower, 0));

                    // ********* ACTION 2 - AVOID MENACES ************
                    actionsToAdd.Add(_getRangedMidpointAction(card, tower, 0));

                    foreach (var action in actionsToAdd) {
                        _addActionIfValid(action);
                    }
                }

                // ********* ACTION 3 - ASSASSINATE MENACES **********
                _addActionIfValid(_getAntiMenaceAction(card));
            }
        }

        private static List<Action> s_addRangedDefense_actions = new List<Action>(2);
        
        private List<CardName> _getRangedDefCards() {
            return AIUtil.GetRangedDefCards(m_tactics, m_god);
        }

        private void _addActionIfValid(Action act) {
            if (act != null) {
                m_bulkTester.Add(act);
            }
        }

        /// <summary>
        /// Ground-engaging cards use a ground-only spot search; others use the general one. Null
        /// when no spot is found.
        /// </summary>
        private Action _getRangedAction(CardName card, TestEntity tower, float timeTillCast) {
            UnitBattleStats stats = m_tactics.Data.GetBattleStats(card);

            // attacker path dependent (5a-i)
            TacticsGameData gameData = m_tactics.Data;
            BattleSimGameInfo battleSimGameInfo = gameData.CommonData.BattleSimInfo;
            bool shouldEngageAlongGround = battleSimGameInfo.GetEntityInfos(card).EngageAlongGround;
            if (shouldEngageAlongGround) {
                Vector3? spot = _getDefendTowerPosAlongGround(m_god, tower, stats.UnitAttackMaxRange);
                if (spot != null) {
                    return _createSimAction(card, spot.Value, timeTillCast);
                }
            }
            else {
                // attacker agnostic (5a-ii)
                Vector3? spot = _getDefendTowerPos(m_god, tower, stats.UnitAttackMaxRange);
                if (spot != null) {
                    return _createSimAction(card, spot.Value, timeTillCast);
                }
            }

            return null;
        }

        // send people out to defend
        private Action _getRangedMidpointAction(CardName card, TestEntity tower, float timeTillCast) {
            UnitBattleStats stats = m_tactics.Data.GetBattleStats(card);
            Vector3? spot = _getDefendTowerMidpointPos(m_god, tower, stats.UnitAttackMaxRange);
            if (spot != null) {
                return _createSimAction(card, spot.Value, timeTillCast);
            }
            return null;
        }

        // shoot soldiers
        private Action _getAntiMenaceAction(CardName card) {
            // Disabled at lower skill levels through IsActionDisabled; jitter then shifts the spot
            // off the exact menace position.
            if (!TacticsData.IsActionDisabled(ActionType.DefFromWizardByArcher, m_skillLevel)) {
                Vector3? pos = m_tactics.GetUnthreatenedMenacePosForRangedUnit(m_god);
                if (pos != null) {
                    return _createSimAction(card, pos.Value + m_tactics.GetJitterVector(), 0);
                }
            }
            return null;
        }

        private Vector3? _getDefendTowerPos(IGod god, TestEntity tower, float range) {
            Vector3? inFront = m_tactics.GetInFrontTowerPos(god, tower);
            if (inFront != null) {
                return m_tactics.GoodRangedAssassinationSpot(god, inFront.Value, range);
            }
            else {
                return null;
            }
        }

        private Vector3? _getDefendTowerMidpointPos(IGod god, TestEntity tower, float range) {
            // use the midpoint between the tower and the position in front of it
            Vector3 towerPos = tower.GetPos();
            Vector3? inFront = m_tactics.GetInFrontTowerPos(god, tower);
            if (inFront != null) {
                // Midpoint example: tower (0,0,0), front (4,0,2), search centre (2,0,1).
                Vector3 center = (towerPos + inFront.Value) * 0.5f;
                return m_tactics.GoodRangedAssassinationSpot(god, center, range);
            }
            else {
                return null;
            }
        }

        private Vector3? _getDefendTowerPosAlongGround(IGod god, TestEntity tower, float range) {
            Vector3? inFront = m_tactics.GetInFrontTowerPos(god, tower);
            if (inFront != null) {
                return m_tactics.GoodGroundRangedAssassinationSpot(god, inFront.Value, range);
            }
            else {
                return null;
            }
        }

        public override string DebugInfo {
            get { return "DBS:" + Card; }
        }

        /// <summary>
        /// Calls are removed unless FILE_LOG is defined.
        /// </summary>
        [System.Diagnostics.Conditional("FILE_LOG")]
        private void _fileLog(object o) {

        }

    }
}
