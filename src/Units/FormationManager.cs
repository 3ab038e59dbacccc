using System.Collections.Generic;
using UnityEngine;

namespace RALRENOR.Units
{
	/// <summary>
	/// The formations of the game (objects carrying a Formation), found by name.
	/// </summary>
	public class FormationManager : MonoBehaviour
	{
		public static FormationManager Instance { get; private set; }

		public List<GameObject> Formations = new List<GameObject>();

		public void Awake()
		{
			FormationManager.Instance = this;
		}

		public Formation GetFormation(string name)
		{
			GameObject formation = this.Formations.Find(f => f.name == name);
			return formation ? formation.GetComponent<Formation>() : null;
		}
	}
}
