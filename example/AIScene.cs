using System;
using System.IO;
using RALRENOR.AI;
using RALRENOR.Pathfinding;
using RALRENOR.Rules;
using RALRENOR.Units;
using RALRENOR.Util;
using UnityEngine;

namespace RALRENOR.Example
{
	/// <summary>
	/// The match with Red played by an AIPlayer (a melee, a ranged and a spell card, the shipped
	/// tactics data), regions owned by Blue, by nobody and by Red (layer 14), and a Blue Wizard at
	/// Red's tower, made sturdier so it stands through the run. The AI thinks during the frames;
	/// the local player's god, when given, is Blue.
	/// </summary>
	public class AIScene
	{
		public MatchScene Match;
		public AIPlayer AI;
		public Unit Wizard;

		public static AIScene Build(God blue = null)
		{
			var scene = new AIScene();
			scene.AI = new GameObject("Red").AddComponent<AIPlayer>();
			scene.AI.SeatNumber = 1;
			scene.AI.GodID = 1;
			scene.AI.MagicPool = 10;
			scene.Match = MatchScene.Build(blue, scene.AI);
			scene.AI.TacticsData = LoadTacticsData();
			scene.AI.Map = new AIMap { Origin = new Vector3(-10, 0, -10), Width = 21, Height = 23 };
			scene._addCard(CardName.Bomber, CardType.Unit);
			scene._addCard(CardName.Archer, CardType.Unit);
			scene._addCard(CardName.Fortify, CardType.Spell);
			AddRegion("Blue Region", scene.Match.Blue, new Vector3(0, 0, -5), new Vector3(20, 1, 10));
			AddRegion("Middle Region", null, new Vector3(0, 0, 2.5f), new Vector3(20, 1, 5));
			AddRegion("Red Region", scene.AI, new Vector3(0, 0, 8.5f), new Vector3(20, 1, 7));
			scene.Match.RedTower.Health = 20;
			scene.Wizard = MatchScene.AddUnit<Unit>("Blue Wizard", scene.Match.Blue, new Vector3(-2, 0, 10), EntityType.Wizard);
			scene.Wizard.CurrentBattleStats.UnitAttackMaxRange = 4;
			return scene;
		}

		/// <summary>
		/// The tactics asset as the game ships it: the JSON file in the program's folder.
		/// </summary>
		public static TacticsGameData LoadTacticsData()
		{
			var data = ScriptableObject.CreateInstance<TacticsGameData>();
			JsonUtil.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AI/Data/TacticsGameData.json")), ref data);
			return data;
		}

		public static Region AddRegion(string name, God owner, Vector3 center, Vector3 size)
		{
			var region = new GameObject(name).AddComponent<Region>();
			region.gameObject.layer = 14;
			region.transform.position = center;
			region.gameObject.AddComponent<BoxCollider>().size = size;
			region.OwnerGod = owner;
			return region;
		}

		private void _addCard(CardName name, CardType type)
		{
			var card = ScriptableObject.CreateInstance<ChooserWidgetElementData>();
			card.Card = name;
			card.CardType = type;
			this.AI.Cards.Add(card);
		}

		public void PrintSummary()
		{
			BattleSimAction best = this.AI.BestAction;
			Console.WriteLine("== AI ==");
			if (best == null)
			{
				Console.WriteLine("Red AI: no defence chosen this think");
				return;
			}
			Console.WriteLine(string.Format("Red AI: {0} defence candidates; chose {1} at {2}, weight {3}", DefenseBattleSimAction.DebugStats.Count, best.Card, best.Position, best.Weight));
		}
	}
}
