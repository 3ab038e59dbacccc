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
