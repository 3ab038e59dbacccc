/*
 * Helps the AI read its god's cards and magic: the card lists keep those of the god's cards whose
 * sim role matches, in the god's order, and TimeTillCast computes the wait for a cast from the
 * pool and fill rate while charging the cost against a running pool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RALRENOR.AI {
    public static class AIUtil {
        public static List<CardName> GetMeleeCards(TacticsGameData data, IGod god) {
            return _getCards(data, god, BattleSimEntityInfo.CardRole.Melee);
        }

        public static List<CardName> GetRangedDefCards(AITactics tactics, IGod god) {
            return _getCards(tactics.Data, god, BattleSimEntityInfo.CardRole.Ranged);
        }

        public static List<CardName> GetSpellCards(AITactics tactics, IGod god) {
            return _getCards(tactics.Data, god, BattleSimEntityInfo.CardRole.Spell);
        }

        /// <summary>
        /// Seconds until magicPool, filling at the god's rate, pays for num casts of the card; the
        /// cost is then taken from magicPool.
        /// </summary>
        public static float TimeTillCast(AITactics tactics, IGod god, CardName card, int num, ref float magicPool) {
            // Example: cost 3 and num 2 give 6; with magicPool 4 and a fill rate of 0.5 the wait
            // is (6 - 4) / 0.5 = 4 s and the pool drops to 0, while with magicPool 10 the wait is
            // 0 and 4 remains.
            float cost = tactics.Data.CommonData.BattleSimInfo.GetEntityInfos(card).Cost * num;
            float time = Mathf.Max(0, cost - magicPool) / god.MagicFillRate;
            magicPool = Mathf.Max(0, magicPool - cost);
            return time;
        }

        private static List<CardName> _getCards(TacticsGameData data, IGod god, BattleSimEntityInfo.CardRole role) {
            // A card with no sim entry makes GetEntityInfos return null, and reading its Type then
            // throws.
            return god.Cards.Select(c => c.Card).Where(card => data.CommonData.BattleSimInfo.GetEntityInfos(card).Type == role).ToList();
        }
    }
}
