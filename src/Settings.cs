// LocalSettings.LoadSettings starts the local settings of the larger game, which are not in this
// project; nothing here reads what it would set up, so it stays empty.
using UnityEngine;

namespace RALRENOR
{
	public class RuntimePerformanceConfigs : ScriptableObject
	{
	}

	public class ShadowPresets : ScriptableObject
	{
	}

	public static class LocalSettings
	{
		public static void LoadSettings(ShadowPresets presets)
		{
		}
	}

	public static class InitSplash
	{
		public static bool InitSplashSeen;
	}
}
