// Stand-ins for small outside packages: I2 Localization (no sources here: a term translates to
// itself), TextMesh Pro text, Odin Inspector attributes, Wwise (events are logged), Steam's manager
// (a sign-in service) and SSTP's friend status.
using System;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public static string CurrentLanguage = "English";

		public static string GetTranslation(string term)
		{
			return term;
		}
	}
}

namespace TMPro
{
	public class TMP_Text : MonoBehaviour
	{
		public string text;
	}
}

namespace Sirenix.OdinInspector
{
	public enum InfoMessageType
	{
		None,
		Info,
		Warning,
		Error
	}

	public class RequiredAttribute : Attribute { }
	public class InfoBoxAttribute : Attribute { public InfoBoxAttribute(string message, InfoMessageType type = InfoMessageType.Info, string visibleIf = null) { } }
	public class ButtonAttribute : Attribute { public ButtonAttribute(string name = null) { } }
}

namespace SSTP
{
	public class FriendStatus
	{
	}
}

public static class AkSoundEngine
{
	public static uint PostEvent(string eventName, GameObject gameObject)
	{
		Debug.Log("#WWISE# " + eventName + " on " + gameObject.name);
		return 1;
	}
}

public class AkGameObj : MonoBehaviour
{
}

public class AkAudioListener : MonoBehaviour
{
}

public class SteamManager : MonoBehaviour
{
}
