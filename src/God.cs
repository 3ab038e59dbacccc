using System.Collections.Generic;
using UnityEngine;

namespace RALRENOR
{
	/// <summary>
	/// One side of a match: its seat, id, colour, state and a magic pool that fills at its rate.
	/// </summary>
	public class God : MonoBehaviour, IRegionOwner, IChooserWidgetProvider
	{
		public enum GodState
		{
			PrepareForWar,
			War,
			RoundOver
		}

		private static readonly List<God> s_gods = new List<God>();

		public int SeatNumber;
		public int GodID;
		public Color Color;
		public GodState State = GodState.War;
		public float MagicPool;
		public float MagicPoolMax = 10f;
		public float MagicFillRate = 1f;

		int IRegionOwner.GodID
		{
			get { return this.GodID; }
		}

		public string GodIDString
		{
			get { return "God" + this.GodID; }
		}

		public void Awake()
		{
			s_gods.Add(this);
		}

		public void OnDestroy()
		{
			s_gods.Remove(this);
		}

		public void Update()
		{
			this.MagicPool = Mathf.Min(this.MagicPoolMax, this.MagicPool + this.MagicFillRate * Time.deltaTime);
		}

		/// <summary>
		/// The god in the other seat.
		/// </summary>
		public God GetOpponent()
		{
			return s_gods.Find(g => g && g.SeatNumber != this.SeatNumber);
		}

		public virtual bool IsAI()
		{
			return false;
		}

		public bool WarBegun()
		{
			return this.State == GodState.War;
		}

		private readonly CardInstanceList m_cardInstanceList = new CardInstanceList();

		public CardInstanceList GetCardInstanceList()
		{
			return this.m_cardInstanceList;
		}
	}
}
