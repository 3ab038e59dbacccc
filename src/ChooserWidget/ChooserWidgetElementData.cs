using RALRENOR.Rules;
using UnityEngine;

namespace RALRENOR
{
	/// <summary>
	/// A card's data asset.
	/// </summary>
	public class ChooserWidgetElementData : ScriptableObject
	{
		public CardName Card;

		public CardType CardType;

		public int UnlockLevel;
	}
}
