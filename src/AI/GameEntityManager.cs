/*
 * Presents the game's entity manager as an IEntityManager. It wraps each live Entity in a
 * TestEntity and caches that wrapper per Entity, so repeated queries return the same object.
 */
using System.Collections.Generic;
using System.Linq;
using RALRENOR.Entities;

namespace RALRENOR.AI {

    public class GameEntityManager:IEntityManager {

        private IGod m_god;
        
        public List<TestEntity> GetEntitiesOfGod(IGod god, EntityType ofType = EntityType.Any) {
            // Stored for _createTestEntity, because Select passes it only the entity. New wrappers
            // therefore get the god of the latest query.
            m_god = god;
            return EntityManager.Instance.GetEntitiesOfGod(god.GetGameGod, ofType, null)
                .Select(_createTestEntity).ToList();
        }

        public void AddEntity(IGod god, TestEntity entity) {
            throw new System.NotImplementedException();
        }

        public void RemoveEntity(TestEntity entity) {
            throw new System.NotImplementedException();
        }

        private TestEntity _createTestEntity(Entity e) {
            TestEntity ent;
            // A cached wrapper keeps the god it was made with, even when a later query passes
            // another god.
            if (m_entityMap.TryGetValue(e, out ent)) {
                return ent;
            }
            
            return m_entityMap[e] = TestEntity.Create(e, m_god, null);
        }
        
        private Dictionary<Entity, TestEntity> m_entityMap = new Dictionary<Entity, TestEntity>();

    }
}
