/*
 * Wraps a VR or 2D chooser widget for picking a replacement card. Awake creates the widget and
 * wires its callbacks. SelectCard swaps the chosen card into the parent widget set through
 * SetChooserWidgetParent, which must be called first.
 */
using RALRENOR;
using RALRENOR.Rules;
using UnityEngine;

namespace RALRENOR
{
	public class MercenaryWidget : MonoBehaviour
	{
		public ChooserWidgetVR ChooserWidgetVR;

		public ChooserWidget2D ChooserWidget2D;

		private ChooserWidget m_widgetParent;

		public ChooserWidget Widget { get; private set; }

		public void Awake()
		{
			if (BootstrapMainUI.Instance.isVRMode)
			{
				// Only the VR widget gets the closing callback that hides its cards.
				this.Widget = Instantiate(this.ChooserWidgetVR);
				this.Widget.OnEnterStateClosing = this.EnterStateClosing;
			}
			else
			{
				this.Widget = Instantiate(this.ChooserWidget2D);
			}

			this.Widget.transform.SetParent(this.transform, false);
			this.Widget.OnSelectCard = this.SelectCard;
			this.Widget.OnClearHand = this.ClearHand;
		}

		public void SetChooserWidgetParent(ChooserWidget widget)
		{
			this.m_widgetParent = widget;
		}

		public void SelectCard(ChooserWidgetElement card)
		{
			if (card.IsCardLocked())
			{
				return;
			}
			// The chosen card's position in this widget's deck list for its type; FindIndex gives
			// -1 if it is absent.
			int cardIndex = this.Widget.PlayerDeck.GetCardListForType(card.Data.CardType).FindIndex((ChooserWidgetElement a) => a.Data == card.Data);
			// The slot to replace is where the parent's active selection sits among the parent's
			// current cards of that type.
			int replaceIndex = this.m_widgetParent.GetCurrentCardsOfType(card.Data.CardType).FindIndex((ChooserWidgetElement a) => a.Data == this.m_widgetParent.GetActiveSelection().Data);
			this.m_widgetParent.SwapSelectedCards(card.Data.CardType, replaceIndex, cardIndex, this.Widget.PlayerDeck);
			// After the swap the parent shows units and spells again and reopens, and this widget
			// closes.
			this.m_widgetParent.SetHandToUnitsAndSpells();
			this.m_widgetParent.Open(Vector3.zero);
			card.SignalSelected(true);
			this.Widget.Close();
		}

		public void ClearHand()
		{
			this.Widget.ClearHandNormal();
			this.Widget.ClearSpells();
		}

		public void EnterStateClosing()
		{
			if (this.Widget.PrimaryCards != null)
			{
				for (int i = 0; i < this.Widget.PrimaryCards.Count; i++)
				{
					this.Widget.PrimaryCards[i].gameObject.SetActive(false);
				}
			}
			if (this.Widget.SecondaryCards != null)
			{
				for (int j = 0; j < this.Widget.SecondaryCards.Count; j++)
				{
					this.Widget.SecondaryCards[j].gameObject.SetActive(false);
				}
			}
		}

		public void SetHandToCardType(CardType cardType)
		{
			this.ClearHand();
			this.Widget.SetHandToCardType(cardType);
			this.Widget.UpdateActiveLayout();
			CardInstanceList cardInstanceList = this.Widget.GetDataProvider().GetCardInstanceList();
			// Each primary card is then marked available, kept from availability updates and
			// flagged as swapped out.
			cardInstanceList.AddCards(this.Widget.PrimaryCards, this.Widget.GetDataProvider());
			for (int i = 0; i < this.Widget.PrimaryCards.Count; i++)
			{
				this.Widget.PrimaryCards[i].IgnoreAvailabilityUpdate = true;
				this.Widget.PrimaryCards[i].Visuals.SignalAvailability(true);
				cardInstanceList.GetCardInstance(this.Widget.PrimaryCards[i]).IsSwappedOut = true;
			}

			this.Widget.SetWidgetTitle(cardType);
			this.Widget.FinishHandUpdate();
		}

		public void EnterStateOpening2D()
		{
			// The cast yields null for the VR widget, so this suits only the 2D widget.
			ChooserWidget2D chooserWidget = this.Widget as ChooserWidget2D;
			chooserWidget.GetComponent<Animator>().SetTrigger("Open");

			for (int i = 0; i < chooserWidget.PrimaryCards.Count; i++)
			{
				// Cards move into the 2D card container without keeping their world position.
				chooserWidget.PrimaryCards[i].transform.SetParent(chooserWidget.WidgetCardContainer, false);
			}
			for (int j = 0; j < chooserWidget.SecondaryCards.Count; j++)
			{
				chooserWidget.SecondaryCards[j].transform.SetParent(chooserWidget.WidgetCardContainer, false);
			}
		}
	}
}
