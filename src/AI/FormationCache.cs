/*
 * Records each formation's child offsets once, at construction, so later lookups return the layout
 * without reading transforms.
 */
using System.Collections.Generic;
using RALRENOR.Units;
using UnityEngine;

namespace RALRENOR.AI {
    public class FormationCache {
        public FormationCache(FormationManager fm) {
            foreach (var f in fm.Formations) {
                var formation = f.GetComponent<Formation>();

                List<Vector3> diff = new List<Vector3>();
                for (int i = 0; i < formation.transform.childCount; i++) {
                    // World-space offset from the formation root to the child at construction
                    // time. Later moves or rotations of the formation do not change it.
                    var childVec = formation.transform.GetChild(i).position - formation.transform.position;
                    diff.Add(childVec);
                }

                m_formationMap[formation] = diff;
            }
        }

        public List<Vector3> GetFormationPos(Formation formation) {
            // Throws KeyNotFoundException for any formation that was not in fm.Formations when the
            // cache was built.
            return m_formationMap[formation];
        }

        private Dictionary<Formation, List<Vector3>> m_formationMap = new Dictionary<Formation, List<Vector3>>();
    }
}
