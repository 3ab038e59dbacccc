/*
 * Keeps one CardInstance per distinct card data. AddCards walks the given elements and adds an
 * instance for each one whose Data has none yet. GetCardInstance finds the first instance whose
 * Data equals the element's, compared with ==.
 */
using System.Collections.Generic;

namespace RALRENOR
{
	/// <summary>
	/// A god's cards in play: one CardInstance per card data.
	/// </summary>
	public class CardInstanceList
	{
		private readonly List<CardInstance> m_instances = new List<CardInstance>();

		public void AddCards(List<ChooserWidgetElement> cards, IChooserWidgetProvider provider)
		{
			foreach (ChooserWidgetElement card in cards)
			{
				// Adding the same list twice, or two elements with the same data, still leaves one
				// instance per data.
				if (this.GetCardInstance(card) == null)
				{
					this.m_instances.Add(new CardInstance { Data = card.Data });
				}
			}
		}

		public CardInstance GetCardInstance(ChooserWidgetElement card)
		{
			// Gives null when no instance holds this element's data.
			return this.m_instances.Find(i => i.Data == card.Data);
		}
	}

	public class CardInstance
	{
		public ChooserWidgetElementData Data;

		public bool IsSwappedOut;
	}
}
