/*
 * Adapts a game God to the IGod interface the AI uses. Identity, seat, magic, color, round state
 * and war status are forwarded to the wrapped object. GetOpponent goes through GodMapper, so it
 * returns the shared wrapper for the opponent instead of building a new one.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace RALRENOR.AI {
    
    public class GameGod:IGod {
        
        /// <summary>
        /// A null god is rejected here, so every forwarding member can use m_god without its own
        /// check.
        /// </summary>
        public GameGod([NotNull] God god) {
            if (god == null) {
                throw new ArgumentNullException("god");
            }

            m_god = god;
        }

        public string ID {
            get { return m_god.GodIDString; }
        }

        public int SeatNumber {
            get { return m_god.SeatNumber; }
        }

        public bool IsAI {
            get { throw new NotImplementedException(); }
        }

        public IGod GetOpponent() {
            return GodMapper.Instance.GetIGod(m_god.GetOpponent());
        }

        public IRegionOwner AsRegionOwner {
            get { return m_god; }
        }

        public CardInstanceList GetCardInstanceList() {
            return m_god.GetCardInstanceList();
        }

        public God GetGameGod {
            get { return m_god; }
        }

        public IChooserWidgetProvider ChooserWidgetProvider {
            get { throw new NotImplementedException(); }
        }

        public float MagicPool {
            get { return m_god.MagicPool; }
        }

        public float MagicFillRate {
            get { return m_god.MagicFillRate; }
        }

        public bool BetweenRounds {
            get {
                // True only in the RoundOver state. Every other state, war included, counts as not
                // between rounds.
                return m_god.State == God.GodState.RoundOver;
            }
        }
        public bool PreparingForWar {
            get {
                return m_god.State == God.GodState.PrepareForWar;
            }
        }
        public Color Color {
            get { return m_god.Color; }
        }

        public float GetCardCost(CardName card) {
            throw new NotImplementedException();
        }

        public float GetWeightMult(CardName card) {
            throw new NotImplementedException();
        }

        public bool WarBegun() {
            return m_god.WarBegun();
        }

        public List<ChooserWidgetElementData> Cards
        {
            // Casts the wrapped God to AIPlayer, so reading Cards throws InvalidCastException when
            // the god is not an AIPlayer.
            get { return ((AIPlayer)m_god).Cards; }
        }

        private God m_god;
    }
}
