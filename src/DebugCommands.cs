/*
 * Holds LastUsedLobby, a static string that stays null until something assigns it.
 */
namespace RALRENOR
{
	public static class DebugCommands
	{
		public static string LastUsedLobby;
	}
}
