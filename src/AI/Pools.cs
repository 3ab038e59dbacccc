/*
 * Holds reusable AI objects: StaticPool builds count objects once and hands them out round-robin,
 * and AICache keeps one shared static pool each for stats trackers, sim test cases and sim action
 * lists.
 */
using System;
using System.Collections.Generic;
using RALRENOR.AI.Sim;

namespace RALRENOR.AI {
    /// <summary>
    /// A fixed set of objects handed out in turn, wrapping around; Reset starts again at the first.
    /// </summary>
    public class StaticPool<T> {
        private readonly List<T> m_objects = new List<T>();
        private int m_next;

        /// <summary>
        /// All objects are made up front; with count 0, GetObject throws because there is nothing
        /// to index.
        /// </summary>
        public StaticPool(Func<T> objectGenerator, int count) {
            for (int i = 0; i < count; ++i) {
                m_objects.Add(objectGenerator());
            }
        }

        public T GetObject() {
            T obj = m_objects[m_next];
            // Example with three objects: calls return 0, 1, 2, 0, ..., so an object comes back
            // again after count further calls.
            m_next = (m_next + 1) % m_objects.Count;
            return obj;
        }

        public void Reset() {
            m_next = 0;
        }
    }

    public static class AICache {
        /// <summary>
        /// These pools are static and shared by every caller in the process, each built with a
        /// factory for fresh objects.
        /// </summary>
        public static readonly DumbPool<BattleStatsTracker> BattleStatsTrackerPool = new DumbPool<BattleStatsTracker>(() => new BattleStatsTracker());
        public static readonly DumbPool<AITactics.BattleSimStats> SimTestCasePool = new DumbPool<AITactics.BattleSimStats>(() => new AITactics.BattleSimStats());
        public static readonly DumbPool<List<SimAction>> SimActionListPool = new DumbPool<List<SimAction>>(() => new List<SimAction>());
    }
}
