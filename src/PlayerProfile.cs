namespace RALRENOR
{
	public class PlayerProfile
	{
		public static PlayerProfile CurrentPlayer { get; set; }

		public int Level;

		public bool IsLevelLocked(int level)
		{
			return level > this.Level;
		}
	}
}
