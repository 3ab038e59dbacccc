namespace RALRENOR.Units
{
	public class Behemoth : Unit
	{
		/// <summary>
		/// Units killed, for the behemoth achievement.
		/// </summary>
		public int Kills { get; private set; }

		public void AddKillForBehemoth()
		{
			this.Kills++;
		}
	}
}
