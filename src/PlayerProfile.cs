/*
 * Holds the current player's level and prizes. A level is locked while it is above the player's
 * level, so with Level 3, level 4 is locked and level 3 is not. Masks are owned by index.
 */
using System.Collections.Generic;

namespace RALRENOR
{
	public class PlayerProfile
	{
		public static PlayerProfile CurrentPlayer { get; set; }

		public int Level;

		public PrizeInventory Prizes;

		public bool IsLevelLocked(int level)
		{
			return level > this.Level;
		}
	}

	public class PrizeInventory
	{
		public MaskPrizeList MaskPrizes = new MaskPrizeList();
	}

	public class MaskPrizeList
	{
		public List<int> OwnedMasks = new List<int>();

		public bool IsMaskOwned(int maskIndex)
		{
			return this.OwnedMasks.Contains(maskIndex);
		}
	}
}
