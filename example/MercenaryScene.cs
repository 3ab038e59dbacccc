/*
 * Builds a mercenary card swap: a main hand widget holding a spell and a unit with the unit
 * selected, and a MercenaryWidget whose VR and 2D widgets each hold the whole four-card deck. The
 * player's level is 1 and one deck card unlocks at 10, so the swap widgets show one locked card.
 * Open records the main hand, opens the swap widget on unit cards and, for the 2D widget only,
 * enters its opening state. Click picks a card by name, and PrintSummary reports card flags and
 * both hands, so the order is Build, Open, Click, PrintSummary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RALRENOR.Rules;
using TMPro;
using UnityEngine;

namespace RALRENOR.Example
{
	/// <summary>
	/// The mercenary card swap: the local player's god, the main hand widget (a spell and a unit from
	/// the deck, the unit selected for a swap) and a MercenaryWidget whose VR and 2D widget prefabs
	/// hold the whole deck (a spell, two units and a unit locked above the profile's level).
	/// </summary>
	public class MercenaryScene
	{
		public God God;
		public ChooserWidget MainWidget;
		public MercenaryWidget Mercenary;
		public string HandBefore;
		public string Clicked;

		public static MercenaryScene Build(BootstrapScene bootstrap)
		{
			// An existing profile is kept; only a missing one is replaced by a level 1 profile.
			if (PlayerProfile.CurrentPlayer == null)
			{
				PlayerProfile.CurrentPlayer = new PlayerProfile { Level = 1 };
			}
			var scene = new MercenaryScene();
			scene.God = bootstrap.Player.gameObject.AddComponent<God>();
			// Bomber's unlock level 10 is above the level 1 profile, so it is the locked card; the
			// others unlock at 0.
			ChooserWidgetElementData[] deck =
			{
				_data(CardName.Fortify, CardType.Spell, 0), _data(CardName.Archer, CardType.Unit, 0),
				_data(CardName.Bomber, CardType.Unit, 10), _data(CardName.Wizard, CardType.Unit, 0)
			};
			// The main hand holds only the first two cards, the Fortify spell and the Archer unit.
			scene.MainWidget = _widget<ChooserWidget>(new GameObject("MainHand"), deck.Take(2));
			scene.MainWidget.Hand.AddRange(scene.MainWidget.PlayerDeck.Cards);
			// Hand[1] is the Archer, so the unit card is the one selected for a swap before the
			// hand is set and opened.
			scene.MainWidget.ClickCard(scene.MainWidget.Hand[1]);
			scene.MainWidget.SetHandToUnitsAndSpells();
			scene.MainWidget.Open(Vector3.zero);

			scene.Mercenary = new GameObject("MercenaryWidget").AddComponent<MercenaryWidget>();
			// Each widget builds its own card elements under its own root from the same data
			// assets, so the VR and 2D widgets share no elements.
			scene.Mercenary.ChooserWidgetVR = _widget<ChooserWidgetVR>(EngineHost.Prefab("ChooserWidgetVR"), deck);
			scene.Mercenary.ChooserWidget2D = _widget<ChooserWidget2D>(EngineHost.Prefab("ChooserWidget2D"), deck);
			// The 2D widget gets an Animator, whose triggers PrintSummary lists, and a
			// CardContainer child, whose child count it reports.
			scene.Mercenary.ChooserWidget2D.gameObject.AddComponent<Animator>();
			scene.Mercenary.ChooserWidget2D.WidgetCardContainer = _child(scene.Mercenary.ChooserWidget2D.gameObject, "CardContainer");
			scene.Mercenary.SetChooserWidgetParent(scene.MainWidget);
			return scene;
		}

		private static ChooserWidgetElementData _data(CardName card, CardType type, int unlockLevel)
		{
			var data = ScriptableObject.CreateInstance<ChooserWidgetElementData>();
			data.name = card.ToString();
			data.Card = card;
			data.CardType = type;
			data.UnlockLevel = unlockLevel;
			return data;
		}

		/// <summary>
		/// Adds the widget, deck and layout to root, then one child per card named after its data,
		/// followed by as many primary and secondary slot children as there are cards.
		/// </summary>
		private static T _widget<T>(GameObject root, IEnumerable<ChooserWidgetElementData> cards) where T : ChooserWidget
		{
			T widget = root.AddComponent<T>();
			widget.PlayerDeck = root.AddComponent<PlayerDeck>();
			widget.Layout = root.AddComponent<MenuLayout>();
			widget.Title = _child(root, "Title").gameObject.AddComponent<TMP_Text>();
			foreach (ChooserWidgetElementData data in cards)
			{
				ChooserWidgetElement card = _child(root, data.name).gameObject.AddComponent<ChooserWidgetElement>();
				card.Data = data;
				card.Visuals = card.gameObject.AddComponent<ChooserWidgetElementVisuals>();
				widget.PlayerDeck.Cards.Add(card);
			}
			int count = widget.PlayerDeck.Cards.Count;
			widget.Layout.PrimarySlots = Enumerable.Range(0, count).Select(i => _child(root, "PrimarySlot" + i)).ToArray();
			widget.Layout.SecondarySlots = Enumerable.Range(0, count).Select(i => _child(root, "SecondarySlot" + i)).ToArray();
			return widget;
		}

		private static Transform _child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			// worldPositionStays is false, so each child keeps its local transform under the
			// parent.
			child.transform.SetParent(parent.transform, false);
			return child.transform;
		}

		/// <summary>
		/// Opens the mercenary widget on the unit cards, as the main hand's swap button would.
		/// </summary>
		public void Open()
		{
			// Taken before the swap widget opens, so PrintSummary can compare the main hand before
			// and after the click.
			this.HandBefore = MercenaryScene.Describe(this.MainWidget);
			this.Mercenary.Widget.Open(Vector3.up);
			this.Mercenary.SetHandToCardType(CardType.Unit);
			// EnterStateOpening2D runs only when the active widget is the 2D one.
			if (this.Mercenary.Widget is ChooserWidget2D)
			{
				this.Mercenary.EnterStateOpening2D();
			}
		}

		/// <summary>
		/// Clicks the mercenary widget's card as the UI would.
		/// </summary>
		public void Click(CardName card)
		{
			this.Clicked = card.ToString();
			// Find returns null when no primary card has that name, and that null is passed to
			// ClickCard.
			this.Mercenary.Widget.ClickCard(this.Mercenary.Widget.PrimaryCards.Find(c => c.Data.Card == card));
		}

		public static string Describe(ChooserWidget widget)
		{
			// Each card is listed with its parent's name, which shows the slot it currently sits
			// on.
			Func<List<ChooserWidgetElement>, string> names = cards => string.Join(", ", cards.Select(c => c.Data.Card + " on " + c.transform.parent.name));
			return "primary [" + names(widget.PrimaryCards) + "], secondary [" + names(widget.SecondaryCards) + "]";
		}

		public void PrintSummary()
		{
			ChooserWidget widget = this.Mercenary.Widget;
			CardInstanceList instances = this.God.GetCardInstanceList();
			Console.WriteLine("== Mercenary card swap ==");
			Console.WriteLine("widget: " + widget.name + ", title: " + widget.Title.text);
			// Each primary card shows four flags: available from its visuals, swapped out from the
			// god's card instance, locked, and whether its object is active.
			Console.WriteLine("cards: " + string.Join(", ", widget.PrimaryCards.Select(c => string.Format("{0} ({1}available, {2}swapped out, {3}locked, {4}shown)", c.Data.Card, c.Visuals.IsAvailable ? "" : "not ", instances.GetCardInstance(c).IsSwappedOut ? "" : "not ", c.IsCardLocked() ? "" : "not ", c.gameObject.activeSelf ? "" : "not "))));
			Console.WriteLine("hand before: " + this.HandBefore);
			Console.WriteLine("clicked " + this.Clicked + ", hand after: " + MercenaryScene.Describe(this.MainWidget) + ", main hand open: " + this.MainWidget.IsOpen);
			Console.WriteLine("clicked card selected: " + widget.PrimaryCards.Any(c => c.IsSelected) + ", mercenary widget open: " + widget.IsOpen);
			if (widget is ChooserWidget2D widget2D)
			{
				Console.WriteLine("animator triggers: " + string.Join(", ", widget.GetComponent<Animator>().Triggers) + ", cards in container: " + widget2D.WidgetCardContainer.childCount);
			}
		}
	}
}
