using System.IO;
using RALRENOR.Util;

namespace RALRENOR
{
	/// <summary>
	/// The local user's switches, read once from UserInfo.json in the working folder; without that
	/// file every switch keeps its default.
	/// </summary>
	public class UserInfo
	{
		private const string FILE_NAME = "UserInfo.json";
		private static UserInfo s_current;

		public bool IgnorePlayfab;
		public bool ForceNonVRMode;
		public bool SimulationMode;
		public bool IgnoreSteam;
		public string DevLobby;

		public static UserInfo Current
		{
			get
			{
				if (s_current == null)
				{
					s_current = new UserInfo();
					if (File.Exists(FILE_NAME))
					{
						JsonUtil.Deserialize<UserInfo>(File.ReadAllText(FILE_NAME), ref s_current);
					}
				}
				return s_current;
			}
		}
	}
}
