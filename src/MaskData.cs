/*
 * An asset that lists masks. Each mask has a page, a position on that page, a prefab, a prize flag
 * and an unlock level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RALRENOR
{
	public class MaskData : ScriptableObject
	{
		public List<MaskAndLevel> MaskList = new List<MaskAndLevel>();

		[Serializable]
		public class MaskAndLevel
		{
			public int Page;
			public int PagePositionIndex;
			public GameObject MaskPrefab;
			public bool PrizeItem;
			public int UnlockLevel;
		}
	}
}
