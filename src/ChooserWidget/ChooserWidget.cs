/*
 * Holds a hand of card elements and lays out part of it as a chooser. The SetHand methods first
 * empty the shown lists through _clearHand, or through OnClearHand when that is set, and then
 * refill PrimaryCards and SecondaryCards. Open or UpdateActiveLayout then parents each shown card
 * to the slot with the same index in Layout. FinishHandUpdate marks each shown card available
 * unless its unlock level is above the current player's. ClickCard records the selection before
 * passing it to OnSelectCard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using RALRENOR.Rules;
using TMPro;
using UnityEngine;

namespace RALRENOR
{
	/// <summary>
	/// Card chooser: a hand of cards, shown as primary and secondary cards on its layout's slots.
	/// </summary>
	public class ChooserWidget : MonoBehaviour
	{
		public PlayerDeck PlayerDeck;

		/// <summary>
		/// The full hand. SetHandToUnitsAndSpells sorts its cards by type into the shown lists, and
		/// hiding them leaves this list unchanged.
		/// </summary>
		public List<ChooserWidgetElement> Hand = new List<ChooserWidgetElement>();

		public MenuLayout Layout;

		public TMP_Text Title;

		public List<ChooserWidgetElement> PrimaryCards = new List<ChooserWidgetElement>();

		public List<ChooserWidgetElement> SecondaryCards = new List<ChooserWidgetElement>();

		public Action<ChooserWidgetElement> OnSelectCard;

		// Replaces the widget's own clearing of its hand.
		public Action OnClearHand;

		public Action OnEnterStateClosing;

		private ChooserWidgetElement m_activeSelection;

		public bool IsOpen { get; private set; }

		public void ClickCard(ChooserWidgetElement card)
		{
			this.m_activeSelection = card;
			if (this.OnSelectCard != null)
			{
				this.OnSelectCard(card);
			}
		}

		public ChooserWidgetElement GetActiveSelection()
		{
			return this.m_activeSelection;
		}

		/// <summary>
		/// Keeps Hand's order, so index n is the n-th card of that type in Hand.
		/// </summary>
		public List<ChooserWidgetElement> GetCurrentCardsOfType(CardType cardType)
		{
			return this.Hand.FindAll(c => c.Data.CardType == cardType);
		}

		public IChooserWidgetProvider GetDataProvider()
		{
			return Player.LocalPlayer.GetComponent<IChooserWidgetProvider>();
		}

		public void SwapSelectedCards(CardType cardType, int handIndex, int deckIndex, PlayerDeck deck)
		{
			// Both indexes count only cards of cardType. With Hand [spell A, unit B, unit C], Unit
			// and handIndex 1 pick C. C's Data is overwritten with the deck card's Data, and the
			// deck card keeps it too, so both then hold the same data.
			this.GetCurrentCardsOfType(cardType)[handIndex].Data = deck.GetCardListForType(cardType)[deckIndex].Data;
		}

		public void SetHandToUnitsAndSpells()
		{
			// Without OnClearHand this empties both lists, so they hold only the new cards. When
			// OnClearHand is set, the lists are emptied only if that callback does it, and
			// AddRange appends to whatever remains.
			this._clearHand();
			this.PrimaryCards.AddRange(this.GetCurrentCardsOfType(CardType.Unit));
			this.SecondaryCards.AddRange(this.GetCurrentCardsOfType(CardType.Spell));
		}

		public void SetHandToCardType(CardType cardType)
		{
			this._clearHand();
			// Takes cards from the deck rather than from Hand, and fills the primary list only.
			this.PrimaryCards.AddRange(this.PlayerDeck.GetCardListForType(cardType));
		}

		public void UpdateActiveLayout()
		{
			// Each slot array needs at least as many slots as there are cards in its list, since
			// card i goes to slot i.
			ChooserWidget._place(this.PrimaryCards, this.Layout.PrimarySlots);
			ChooserWidget._place(this.SecondaryCards, this.Layout.SecondarySlots);
		}

		public void FinishHandUpdate()
		{
			foreach (ChooserWidgetElement card in this.PrimaryCards.Concat(this.SecondaryCards))
			{
				if (!card.IgnoreAvailabilityUpdate)
				{
					// With player Level 3, a card with UnlockLevel 5 is locked and so shown
					// unavailable. A card with UnlockLevel 3 is available.
					card.Visuals.SignalAvailability(!card.IsCardLocked());
				}
			}
		}

		public void SetWidgetTitle(CardType cardType)
		{
			// The localization term is the enum name, for example "Spell".
			this.Title.text = LocalizationManager.GetTranslation(cardType.ToString());
		}

		public void Open(Vector3 position)
		{
			this.transform.position = position;
			this.UpdateActiveLayout();
			this.IsOpen = true;
		}

		public void Close()
		{
			if (this.OnEnterStateClosing != null)
			{
				// The callback runs while IsOpen is still true.
				this.OnEnterStateClosing();
			}
			this.IsOpen = false;
		}

		public void ClearHandNormal()
		{
			ChooserWidget._hide(this.PrimaryCards);
		}

		public void ClearSpells()
		{
			ChooserWidget._hide(this.SecondaryCards);
		}

		private void _clearHand()
		{
			if (this.OnClearHand != null)
			{
				this.OnClearHand();
			}
			else
			{
				this.ClearHandNormal();
				this.ClearSpells();
			}
		}

		private static void _hide(List<ChooserWidgetElement> cards)
		{
			foreach (ChooserWidgetElement card in cards)
			{
				// Cards are deactivated and dropped from this list, but they still exist and stay
				// in Hand.
				card.gameObject.SetActive(false);
			}
			cards.Clear();
		}

		private static void _place(List<ChooserWidgetElement> cards, Transform[] slots)
		{
			for (int i = 0; i < cards.Count; i++)
			{
				// With false, SetParent keeps the card's local values. Zeroing localPosition
				// afterwards centres the card on its slot.
				cards[i].transform.SetParent(slots[i], false);
				cards[i].transform.localPosition = Vector3.zero;
				cards[i].gameObject.SetActive(true);
			}
		}
	}
}
