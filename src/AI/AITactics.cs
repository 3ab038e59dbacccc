using System.Collections.Generic;
using System.Linq;
using RALRENOR.AI.Sim;
using RALRENOR.Interfaces;
using RALRENOR.Pathfinding;
using RALRENOR.Util;
using UnityEngine;

namespace RALRENOR.AI {
    /// <summary>
    /// The AI's actions, and its queries over the gods' entities, the AI map's spawnable points and
    /// the regions.
    /// </summary>
    public class AITactics : IAIActionList {
        public class BattleSimParam {
            public IGod God;
            public SimGameInfo GameInfo;
            public List<TestEntity> StartEntities;
            public float SimTime;
        }

        /// <summary>
        /// A bulk-test candidate and the god's tower health after its sim.
        /// </summary>
        public class BattleSimStats {
            public List<SimAction> Actions = new List<SimAction>();
            public float TowerHealth;

            public void Reset() {
                Actions.Clear();
                TowerHealth = 0;
            }
        }

        private readonly IEntityManager m_entityManager = new GameEntityManager();
        private readonly IRegionManager m_regionManager;
        private readonly List<Vector3> m_points;

        public AITactics(IGod god, TacticsGameData data, AIMap map, IGroundTester groundTester, float skillLevel) {
            Data = data;
            GameInfo = new SimGameInfo { BattleSimInfo = data.CommonData.BattleSimInfo, StepTime = data.BattleSimData.StepTime };
            m_points = map.GetAllWorldGridPoints(groundTester);
            m_regionManager = new GameRegionManager(map, groundTester);
            Actions = new List<BattleSimAction> { new DefenseBattleSimAction(god, this, skillLevel) };
        }

        public TacticsGameData Data { get; private set; }
        public SimGameInfo GameInfo { get; private set; }
        public List<BattleSimAction> Actions { get; private set; }

        public List<TestEntity> GetEntities(IGod god, EntityType type) {
            return m_entityManager.GetEntitiesOfGod(god, type);
        }

        public List<TestEntity> GetTowers(IGod god) {
            return GetEntities(god, EntityType.Tower);
        }

        /// <summary>
        /// The god's units within MenaceRange of one of its opponent's towers.
        /// </summary>
        public List<TestEntity> GetMenaces(IGod god) {
            var towers = GetTowers(god.GetOpponent());
            return GetEntities(god, EntityType.Unit).FindAll(unit => towers.Exists(tower => Vector3.Distance(unit.Position, tower.Position) <= Data.MenaceRange));
        }

        public int CountEntitiesWithinRange(IGod god, EntityType type, Vector3 pos, float range) {
            return GetEntities(god, type).Count(e => Vector3.Distance(e.Position, pos) <= range);
        }

        public EntityType GetEntityType(CardName card) {
            return Data.CommonData.BattleSimInfo.GetEntityInfos(card).EntityType;
        }

        public bool CanSpawnAtPos(IGod god, Vector3 pos) {
            return m_regionManager.CanSpawn(god.AsRegionOwner, pos);
        }

        /// <summary>
        /// The spawnable grid point nearest to pos; null when there is none.
        /// </summary>
        public Vector3? GetClosestAttackPoint(IGod god, Vector3 pos) {
            return m_points.Where(p => CanSpawnAtPos(god, p)).OrderBy(p => Vector3.Distance(p, pos)).Cast<Vector3?>().FirstOrDefault();
        }

        /// <summary>
        /// The spawnable grid point within range of the target that stands farthest from it.
        /// </summary>
        public Vector3? GoodRangedAssassinationSpot(IGod god, Vector3 target, float range) {
            return _farthestSpotInRange(god, target, range, false);
        }

        public Vector3? GoodGroundRangedAssassinationSpot(IGod god, Vector3 target, float range) {
            return _farthestSpotInRange(god, target, range, true);
        }

        // no card here makes a rage totem
        public Vector3? GetPointWithinRageTotem(IGod god, Vector3 pos) {
            return null;
        }

        /// <summary>
        /// The first enemy menace with none of the god's units within MenaceRange of it.
        /// </summary>
        public Vector3? GetUnthreatenedMenacePosForRangedUnit(IGod god) {
            foreach (var menace in GetMenaces(god.GetOpponent())) {
                if (CountEntitiesWithinRange(god, EntityType.Unit, menace.Position, Data.MenaceRange) == 0) {
                    return menace.Position;
                }
            }
            return null;
        }

        public Vector3 GetJitterVector() {
            return new Vector3(Random.Range(-Data.JitterRange, Data.JitterRange), 0, Random.Range(-Data.JitterRange, Data.JitterRange));
        }

        /// <summary>
        /// InFrontTowerDist from the tower toward the nearest opponent tower; null when there is none.
        /// </summary>
        public Vector3? GetInFrontTowerPos(IGod god, TestEntity tower) {
            var enemy = GetTowers(god.GetOpponent()).OrderBy(t => Vector3.Distance(t.Position, tower.Position)).FirstOrDefault();
            if (enemy == null) {
                return null;
            }
            return tower.Position + (enemy.Position - tower.Position).normalized * Data.InFrontTowerDist;
        }

        /// <summary>
        /// Runs the sim with no new action, filling the stats; lifeSpawnMult is the share of the god's
        /// tower health that it keeps.
        /// </summary>
        public void WeightBattleSimNormalization(BattleSimParam param, out float lifeSpawnMult, out BattleSim sim, BattleStatsTracker stats, ILogger logger, IObjectPool<TestEntity> entityPool) {
            sim = new BattleSim(param, null, stats, entityPool);
            float startHealth = sim.TowerHealth;
            lifeSpawnMult = sim.Run() / Mathf.Max(startHealth, 1f);
        }

        private Vector3? _farthestSpotInRange(IGod god, Vector3 target, float range, bool alongGround) {
            Vector3? spot = null;
            float spotDist = -1;
            foreach (var point in m_points) {
                Vector3 diff = point - target;
                if (alongGround) {
                    diff.y = 0;
                }
                float dist = diff.magnitude;
                if (dist <= range && dist > spotDist && CanSpawnAtPos(god, point)) {
                    spot = point;
                    spotDist = dist;
                }
            }
            return spot;
        }
    }
}
