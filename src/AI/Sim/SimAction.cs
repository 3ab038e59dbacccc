using UnityEngine;

namespace RALRENOR.AI.Sim {
    /// <summary>
    /// A card cast at a position, Time seconds from the start of a sim.
    /// </summary>
    public class SimAction {
        public CardName Card;
        public Vector3 Position;
        public float Time;

        public SimAction(CardName card, Vector3 position, float time) {
            Card = card;
            Position = position;
            Time = time;
        }

        public int CompareTo(SimAction other) {
            return (Card, Time, Position.x, Position.y, Position.z).CompareTo((other.Card, other.Time, other.Position.x, other.Position.y, other.Position.z));
        }
    }

    public class SimGameInfo {
        public BattleSimGameInfo BattleSimInfo;
        public float StepTime;
    }
}
