using System.Collections.Generic;
using RALRENOR.Rules;
using UnityEngine;

namespace RALRENOR
{
	/// <summary>
	/// All the cards a ChooserWidget can choose from.
	/// </summary>
	public class PlayerDeck : MonoBehaviour
	{
		public List<ChooserWidgetElement> Cards = new List<ChooserWidgetElement>();

		public List<ChooserWidgetElement> GetCardListForType(CardType cardType)
		{
			return this.Cards.FindAll(c => c.Data.CardType == cardType);
		}
	}
}
