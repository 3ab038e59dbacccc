namespace RALRENOR.Audio
{
	/// <summary>
	/// The sounds a unit plays; Unit.PlayAudioHook posts the hook's name as a Wwise event.
	/// </summary>
	public class UnitAudioPlayer
	{
		public enum Hook
		{
			MeleeAttackMetal
		}
	}
}
