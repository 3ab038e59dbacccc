/*
 * A pool that never reuses objects: each GetObject call makes a new object with the generator and
 * counts it in GiveCount.
 */
using System;

namespace RALRENOR.AI {
    public class DumbPool<T> : IObjectPool<T> {
        private readonly Func<T> m_objectGenerator;

        public DumbPool(Func<T> objectGenerator) {
            m_objectGenerator = objectGenerator;
        }

        public T GetObject() {
            GiveCount++;
            return m_objectGenerator.Invoke();
        }

        public int GiveCount { get; private set; }
    }
}
