/*
 * Records which region lies under each AI map grid point. Spawn permission and region ids are then
 * answered by snapping a world position to its grid cell. A position whose cell was never sampled
 * counts as having no region: nothing can spawn there and its id is -1.
 */
using System.Collections.Generic;
using RALRENOR.Interfaces;
using RALRENOR.Pathfinding;
using UnityEngine;

namespace RALRENOR.AI {
    public class GameRegionManager : IRegionManager {
        private AIMap m_aiMap;
        private Dictionary<VectorI2, Region> m_regionMap = new Dictionary<VectorI2, Region>();
        private Dictionary<Region, int> m_regionId = new Dictionary<Region, int>();

        public GameRegionManager(AIMap aiMap, IGroundTester groundTester) {
            m_aiMap = aiMap;

            var worldPoints = aiMap.GetAllWorldGridPoints(groundTester);
            for (int i = 0; i < worldPoints.Count; ++i) {
                Vector3 worldPos = worldPoints[i];

                var region = RegionManager.GetRegionUnderPoint(worldPos, 16384);
                VectorI2 mapPos = aiMap.WorldToGrid(worldPos);
                // If several world points fall in the same cell, the last one stored wins.
                m_regionMap[mapPos] = region;
            }
        }

        public bool CanSpawn(IRegionOwner god, Vector3 pos) {
            Region region = _getRegion(pos);
            if (region == null) {
                return false;
            }

            var owner = region.OwnerGod;
            // An unowned region is open to any god. An owned region is open only to the god whose
            // GodID matches.
            return owner == null || owner.GodID == god.GodID;
        }

        public int GetRegionId(Vector3 pos) {
            Region region = _getRegion(pos);
            if (region == null) {
                return -1;
            }

            int regionId;
            if (m_regionId.TryGetValue(region, out regionId)) {
                return regionId;
            }

            // Ids follow the order of first queries: the first region asked about gets 0 and the
            // next new one gets 1. Ids therefore depend on call order, not on map layout.
            return m_regionId[region] = m_regionId.Count;
        }

        private Region _getRegion(Vector3 pos) {
            var mapPos = m_aiMap.WorldToGrid(pos);

            Region region;
            return m_regionMap.TryGetValue(mapPos, out region) ? region : null;
        }
    }
}
