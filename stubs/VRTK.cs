// Stand-in for VRTK (the VR toolkit): the SDK manager loads its first setup in Start and raises
// LoadedSetupChanged; the tunnel overlay keeps its four effect values.
using System.Collections.Generic;
using UnityEngine;

namespace VRTK
{
	public class VRTK_SDKSetup : MonoBehaviour
	{
	}

	public class VRTK_SDKManager : MonoBehaviour
	{
		public delegate void LoadedSetupChangeEventHandler(VRTK_SDKManager sender, LoadedSetupChangeEventArgs e);

		public class LoadedSetupChangeEventArgs
		{
			public VRTK_SDKSetup previousSetup;
			public VRTK_SDKSetup currentSetup;
		}

		private static readonly List<LoadedSetupChangeEventHandler> s_handlers = new List<LoadedSetupChangeEventHandler>();

		public static VRTK_SDKManager instance { get { return FindObjectOfType<VRTK_SDKManager>(); } }

		public VRTK_SDKSetup[] setups = new VRTK_SDKSetup[0];

		public VRTK_SDKSetup loadedSetup { get; private set; }

		public static void SubscribeLoadedSetupChanged(LoadedSetupChangeEventHandler handler)
		{
			s_handlers.Add(handler);
		}

		public static void UnsubscribeLoadedSetupChanged(LoadedSetupChangeEventHandler handler)
		{
			s_handlers.Remove(handler);
		}

		public static bool ValidInstance()
		{
			return instance != null;
		}

		public void Start()
		{
			TryLoadSDKSetup(0, true, setups);
		}

		/// <summary>
		/// Only the setup at startIndex is loaded, with no check and tryToReinitialize ignored,
		/// unlike VRTK, which tries the setups from startIndex in turn until one can be loaded.
		/// </summary>
		public void TryLoadSDKSetup(int startIndex, bool tryToReinitialize, params VRTK_SDKSetup[] sdkSetups)
		{
			if (startIndex >= sdkSetups.Length)
			{
				return;
			}
			_changeSetup(sdkSetups[startIndex]);
		}

		public void UnloadSDKSetup(bool disableVR = false)
		{
			if (loadedSetup != null)
			{
				loadedSetup.gameObject.SetActive(false);
			}
			_changeSetup(null);
		}

		private void _changeSetup(VRTK_SDKSetup setup)
		{
			var e = new LoadedSetupChangeEventArgs { previousSetup = loadedSetup, currentSetup = setup };
			loadedSetup = setup;
			if (setup != null)
			{
				setup.gameObject.SetActive(true);
			}
			foreach (LoadedSetupChangeEventHandler handler in s_handlers.ToArray())
			{
				handler(this, e);
			}
		}
	}

	public class VRTK_TunnelOverlay : MonoBehaviour
	{
		public float initialEffectSize = 0.1f;
		public float maximumEffectSize = 0.5f;
		public float featherSize = 0.1f;
		public float smoothingTime = 0.15f;
	}
}
