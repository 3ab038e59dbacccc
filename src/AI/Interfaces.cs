/*
 * Abstracts what the AI needs from a god, an entity manager, an action list and an object pool, so
 * it can work on game objects or test entities.
 */
using System.Collections.Generic;

namespace RALRENOR.AI {
    public interface IGod {
        int SeatNumber { get; }
        IGod GetOpponent();
        IRegionOwner AsRegionOwner { get; }
        God GetGameGod { get; }
        float MagicPool { get; }
        float MagicFillRate { get; }
        bool WarBegun();
        List<ChooserWidgetElementData> Cards { get; }
    }

    public interface IEntityManager {
        /// <summary>
        /// Without ofType, entities of every type are returned.
        /// </summary>
        List<TestEntity> GetEntitiesOfGod(IGod god, EntityType ofType = EntityType.Any);
    }

    public interface IAIActionList {
        List<BattleSimAction> Actions { get; }
    }

    public interface IObjectPool<T> {
        T GetObject();
    }
}
