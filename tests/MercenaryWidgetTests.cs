using System;
using System.Collections.Generic;
using System.Linq;
using RALRENOR.Example;
using RALRENOR.Rules;
using UnityEngine;
using Xunit;

namespace RALRENOR.Tests
{
	public class MercenaryWidgetTests : IDisposable
	{
		private static MercenaryScene _open(bool desktop)
		{
			EngineHost.Clear();
			UserInfo.Current.ForceNonVRMode = desktop;
			PlayerProfile.CurrentPlayer = new PlayerProfile { Level = 1 };
			MercenaryScene scene = MercenaryScene.Build(BootstrapScene.Build(ControllerSetup.ControllerPlatform.Oculus, false));
			EngineHost.Load();
			EngineHost.Frame(Program.FrameTime);
			scene.Open();
			return scene;
		}

		private static CardName[] _cards(List<ChooserWidgetElement> cards)
		{
			return cards.Select(c => c.Data.Card).ToArray();
		}

		public void Dispose()
		{
			UserInfo.Current.ForceNonVRMode = false;
			PlayerProfile.CurrentPlayer = null;
		}

		[Fact]
		public void SetHandToCardType_ShowsTheDecksCardsOfThatTypeAvailableAndSwappedOut()
		{
			MercenaryScene scene = _open(false);
			ChooserWidget widget = scene.Mercenary.Widget;

			Assert.IsType<ChooserWidgetVR>(widget);
			Assert.Equal(new[] { CardName.Archer, CardName.Fortify, CardName.Wizard }, _cards(widget.PrimaryCards));
			Assert.Empty(widget.SecondaryCards);
			// The locked Fortify shows as available too.
			Assert.All(widget.PrimaryCards, c => Assert.True(c.Visuals.IsAvailable && c.gameObject.activeSelf && scene.God.GetCardInstanceList().GetCardInstance(c).IsSwappedOut));
			Assert.Equal("Unit", widget.Title.text);

			ChooserWidgetElement archer = widget.PrimaryCards[0];
			scene.Mercenary.SetHandToCardType(CardType.Spell);
			Assert.Equal(new[] { CardName.Bomber }, _cards(widget.PrimaryCards));
			Assert.False(archer.gameObject.activeSelf);
		}

		[Fact]
		public void ClickingAnUnlockedCard_SwapsItForTheSelectedUnitAndClosesTheWidget()
		{
			MercenaryScene scene = _open(false);
			ChooserWidget widget = scene.Mercenary.Widget;

			scene.Click(CardName.Wizard);

			// The hand's spell comes first: the swap counts within the card type, in hand and deck.
			Assert.Equal(new[] { CardName.Bomber, CardName.Wizard }, _cards(scene.MainWidget.Hand));
			Assert.Equal(new[] { CardName.Wizard }, _cards(scene.MainWidget.PrimaryCards));
			Assert.Equal(new[] { CardName.Bomber }, _cards(scene.MainWidget.SecondaryCards));
			Assert.True(scene.MainWidget.IsOpen && scene.MainWidget.PrimaryCards[0].gameObject.activeSelf);
			Assert.True(widget.PrimaryCards.Single(c => c.Data.Card == CardName.Wizard).IsSelected);
			Assert.False(widget.IsOpen);
			Assert.All(widget.PrimaryCards, c => Assert.False(c.gameObject.activeSelf));
		}

		[Fact]
		public void ClickingALockedCard_ChangesNothingUntilTheProfileReachesItsLevel()
		{
			MercenaryScene scene = _open(false);
			ChooserWidget widget = scene.Mercenary.Widget;

			PlayerProfile.CurrentPlayer.Level = 9;
			scene.Click(CardName.Fortify);
			Assert.Equal(new[] { CardName.Bomber, CardName.Archer }, _cards(scene.MainWidget.Hand));
			Assert.True(widget.IsOpen);
			Assert.DoesNotContain(widget.PrimaryCards, c => c.IsSelected || !c.gameObject.activeSelf);

			PlayerProfile.CurrentPlayer.Level = 10;
			scene.Click(CardName.Fortify);
			Assert.Equal(new[] { CardName.Bomber, CardName.Fortify }, _cards(scene.MainWidget.Hand));
		}

		[Fact]
		public void Desktop_EnterStateOpening2D_TriggersOpenAndMovesTheCardsIntoTheContainer()
		{
			MercenaryScene scene = _open(true);
			ChooserWidget2D widget = Assert.IsType<ChooserWidget2D>(scene.Mercenary.Widget);

			Assert.Equal(new[] { "Open" }, widget.GetComponent<Animator>().Triggers);
			Assert.Equal(3, widget.WidgetCardContainer.childCount);
			Assert.All(widget.PrimaryCards, c => Assert.Same(widget.WidgetCardContainer, c.transform.parent));

			// Only the VR widget hides its cards on closing.
			scene.Click(CardName.Wizard);
			Assert.False(widget.IsOpen);
			Assert.All(widget.PrimaryCards, c => Assert.True(c.gameObject.activeSelf));
		}
	}
}
