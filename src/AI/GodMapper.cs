/*
 * A process-wide cache that gives each God a single GameGod wrapper. The wrapper is made on the
 * first request and reused after that, so IGod identity stays stable.
 */
using System.Collections.Generic;

namespace RALRENOR.AI {
    public class GodMapper {
        public static GodMapper Instance { get { return s_godMapper; } }
        private static GodMapper s_godMapper = new GodMapper();

        private Dictionary<God, IGod> m_godIgodMap = new Dictionary<God, IGod>();

        public IGod GetIGod(God god) {
            if (god != null) {
                IGod igod;
                if (m_godIgodMap.TryGetValue(god, out igod)) {
                    return igod;
                }
                else {
                    return m_godIgodMap[god] = new GameGod(god);
                }
            }
            else {
                // Null maps to null without touching the dictionary, which cannot take a null key.
                return null;
            }
        }
    }
}
