/*
 * Builds, in code, the object graph a client bootstrap scene would hold, then prints what that
 * graph looks like once the game has run. Build creates every object in a fixed order and wires
 * the shared ones (desktop rig, simulator setup, event system, UI camera, settings assets) into
 * BootstrapMainUI, keeping the parts it later reports on in public fields. _rig gives each rig a
 * ControllerSetup for its platform and a child head object. PrintSummary only reads state, so it
 * belongs after Build and after whatever startup the caller runs, and it expects every field Build
 * sets to be present.
 */
using System;
using System.Linq;
using RALRENOR.Achievement.StorageImpl;
using UnityEngine;
using UnityEngine.EventSystems;
using VRTK;

namespace RALRENOR.Example
{
	/// <summary>
	/// The client's bootstrap scene, built as its scene file would hold it: BootstrapMainUI with its
	/// rigs and prefabs, the VRTK SDK manager whose setup holds the headset rig, the local player,
	/// the overlays and the tunnel overlay.
	/// </summary>
	public class BootstrapScene
	{
		public BootstrapMainUI Bootstrap;
		public VRRig DesktopRig;
		public VRRig HeadsetRig;
		public Player Player;
		public EventSystem EventSystem;
		public RALRENOR_TunnelOverlay Tunnel;
		/// <summary>
		/// PrintSummary searches the children of this object for NullStatsAndAchievements.
		/// </summary>
		public GameObject GlobalSystem;

		/// <summary>
		/// Every platform except the simulator reaches the SDK manager through the single setup
		/// built here; headsetDisablesVR is copied onto the headset rig's DisableVR, so a headset
		/// platform can still start with VR off.
		/// </summary>
		public static BootstrapScene Build(ControllerSetup.ControllerPlatform headset, bool headsetDisablesVR)
		{
			var scene = new BootstrapScene();
			scene.GlobalSystem = new GameObject("GlobalSystem");
			// SteamManager starts inactive and is kept in no field.
			new GameObject("SteamManager").AddComponent<SteamManager>().gameObject.SetActive(false);

			// The desktop rig always uses NonVRKeyboard and DisableVR, starts inactive, and is
			// handed to BootstrapMainUI as NonVRCameraRig.
			scene.DesktopRig = _rig("NonVRCameraRig", ControllerSetup.ControllerPlatform.NonVRKeyboard);
			scene.DesktopRig.DisableVR = true;
			scene.DesktopRig.gameObject.SetActive(false);

			var sdkManager = new GameObject("[VRTK_SDKManager]").AddComponent<VRTK_SDKManager>();
			var setup = new GameObject("SDKSetup " + headset).AddComponent<VRTK_SDKSetup>();
			setup.transform.SetParent(sdkManager.transform);
			setup.gameObject.SetActive(false);
			// Only the headset setup is listed in setups; the simulator setup below sits under the
			// manager but reaches BootstrapMainUI through SimulatorRig instead.
			sdkManager.setups = new[] { setup };
			scene.HeadsetRig = _rig("VRRig", headset);
			scene.HeadsetRig.DisableVR = headsetDisablesVR;
			// Parented under the inactive setup, the headset rig is inactive in the hierarchy
			// until something activates that setup.
			scene.HeadsetRig.transform.SetParent(setup.transform);
			var simulator = new GameObject("SDKSetup Simulator").AddComponent<VRTK_SDKSetup>();
			simulator.transform.SetParent(sdkManager.transform);
			simulator.gameObject.SetActive(false);
			_rig("SimulatorRig", ControllerSetup.ControllerPlatform.Simulator).transform.SetParent(simulator.transform);

			var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
			// Two StandaloneInputModules are added, both disabled, so PrintSummary reports two
			// enabled flags in this order.
			eventSystem.gameObject.AddComponent<StandaloneInputModule>().enabled = false;
			eventSystem.gameObject.AddComponent<StandaloneInputModule>().enabled = false;
			scene.EventSystem = eventSystem;

			var bootstrap = new GameObject("BootstrapMainUI").AddComponent<BootstrapMainUI>();
			bootstrap.GameVersion = "1.0";
			bootstrap.PUNVoiceController = new GameObject("PUNVoiceController");
			bootstrap.NonVRCameraRig = scene.DesktopRig;
			bootstrap.SimulatorRig = simulator;
			bootstrap.UICamera2D = new GameObject("UICamera2D").AddComponent<Camera>();
			bootstrap.EventSystem = eventSystem;
			bootstrap.WwiseGlobalObject = EngineHost.Prefab("WwiseGlobal");
			bootstrap.WwiseBankLoader = EngineHost.Prefab("WwiseBankLoader");
			bootstrap.ShadowPresetsData = ScriptableObject.CreateInstance<ShadowPresets>();
			bootstrap.VRSettings = ScriptableObject.CreateInstance<PlatformSettings>();
			// The two PlatformSettings assets are named so PrintSummary can tell which one
			// Bootstrap.PlatformSettings holds; only NonVRSettings turns UseVRControllers off.
			bootstrap.VRSettings.name = "VRSettings";
			bootstrap.NonVRSettings = ScriptableObject.CreateInstance<PlatformSettings>();
			bootstrap.NonVRSettings.name = "NonVRSettings";
			bootstrap.NonVRSettings.UseVRControllers = false;
			scene.Bootstrap = bootstrap;

			scene.Player = new GameObject("LocalPlayer").AddComponent<Player>();
			// Two controller objects, left then right, are parented under the player, and
			// PrintSummary reports whether both are active.
			scene.Player.Controllers = new[] { new GameObject("LeftController"), new GameObject("RightController") };
			foreach (GameObject controller in scene.Player.Controllers)
			{
				controller.transform.SetParent(scene.Player.transform);
			}

			// Neither overlay is kept in a field; PrintSummary reads back whatever was drawn
			// through GUI.Drawn.
			new GameObject("HierarchyDrawer").AddComponent<HierarchyDrawer>();
			new GameObject("NetInfoDrawer").AddComponent<NetInfoDrawer>();
			scene.Tunnel = new GameObject("TunnelOverlay").AddComponent<RALRENOR_TunnelOverlay>();
			return scene;
		}

		/// <summary>
		/// Creates a rig whose ControllerSetup is set to platform, with a child named "&lt;name&gt;
		/// Head" as its AudioListenerObject.
		/// </summary>
		private static VRRig _rig(string name, ControllerSetup.ControllerPlatform platform)
		{
			var rig = new GameObject(name).AddComponent<VRRig>();
			rig.VRControls = rig.gameObject.AddComponent<ControllerSetup>();
			rig.VRControls.m_controllerPlatform = platform;
			rig.AudioListenerObject = new GameObject(name + " Head");
			rig.AudioListenerObject.transform.SetParent(rig.transform);
			return rig;
		}

		/// <summary>
		/// The object that holds the Wwise audio listener, or null before Wwise is set up.
		/// </summary>
		public GameObject WwiseListener
		{
			get
			{
				// FindObjectsOfTypeAll also returns inactive objects, and the predicate uses
				// Unity's bool conversion to skip destroyed listeners, so the first live listener
				// wins.
				AkAudioListener listener = Resources.FindObjectsOfTypeAll<AkAudioListener>().FirstOrDefault(l => l);
				return listener ? listener.gameObject : null;
			}
		}

		public void PrintSummary()
		{
			Console.WriteLine("== Bootstrap ==");
			// Prints "none" when there is no SDK manager instance or it has no loaded setup.
			Console.WriteLine("SDK setup loaded: " + (VRTK_SDKManager.instance && VRTK_SDKManager.instance.loadedSetup ? VRTK_SDKManager.instance.loadedSetup.name : "none"));
			Console.WriteLine("mode: " + (Bootstrap.isVRMode ? "VR" : "desktop") + ", platform settings: " + Bootstrap.PlatformSettings.name + ", target frame rate: " + Application.targetFrameRate);
			Console.WriteLine("UI camera active: " + Bootstrap.UICamera2D.gameObject.activeSelf + ", control method: " + UI.CurvedUI.CurvedUIInputModule.ControlMethod);
			Console.WriteLine("lobbies: " + BootstrapMainUI.DefaultLobbyName + ", " + BootstrapMainUI.DEFAULT_PRACTICE_LOBBY_NAME);
			Console.WriteLine("friend status from -JOINGAME: " + (Bootstrap.FriendStatus != null ? "set" : "not set"));
			// The NullStatsAndAchievements check under GlobalSystem runs first;
			// SteamStatsAndAchievements on the BootstrapMainUI object is checked only when that
			// fails.
			Console.WriteLine("stats component: " + (GlobalSystem.GetComponentInChildren<NullStatsAndAchievements>() ? "NullStatsAndAchievements under GlobalSystem" : Bootstrap.GetComponent<SteamStatsAndAchievements>() ? "SteamStatsAndAchievements, SteamManager active" : "none"));
			Console.WriteLine("Wwise listener on: " + (WwiseListener ? WwiseListener.name : "nothing"));
			Console.WriteLine("input modules enabled: " + string.Join(", ", EventSystem.GetComponents<StandaloneInputModule>().Select(m => m.enabled)));
			Console.WriteLine(string.Format("tunnel overlay: {0} initial {1} maximum {2} feather {3} smoothing {4}", Tunnel.gameObject.activeSelf ? "on" : "off", Tunnel.initialEffectSize, Tunnel.maximumEffectSize, Tunnel.featherSize, Tunnel.smoothingTime));
			Console.WriteLine("controllers shown: " + Player.Controllers.All(c => c.activeSelf));
			Console.WriteLine("overlays drew:");
			foreach (string line in GUI.Drawn)
			{
				Console.WriteLine("  " + line);
			}
		}
	}
}
