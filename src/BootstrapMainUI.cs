using System;
using System.Collections.Generic;
using I2.Loc;
using SSTP;
using Sirenix.OdinInspector;
using RALRENOR;
using RALRENOR.Achievement.StorageImpl;
using RALRENOR.Util.Extensions;
using RALRENOR.UI.CurvedUI;
using RALRENOR.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using VRTK;
using CombinationGetter = RALRENOR.Util.CombinationGetter;

namespace RALRENOR
{
	public class BootstrapMainUI : MonoBehaviour
	{
		public string GameVersion;

		public static string DefaultLobbyName
		{
			get
			{
				// Resolved once on first read and then cached in the static field:
				// "RALRENORMainLobbyQA" when IgnorePlayfab is set, otherwise "firstpublic". Awake
				// may then extend it with a dev lobby suffix.
				s_defaultLobbyName = (s_defaultLobbyName ?? ((!UserInfo.Current.IgnorePlayfab) ? "firstpublic" : "RALRENORMainLobbyQA"));
                return
					s_defaultLobbyName;
			}
			private set
			{
				s_defaultLobbyName = value;
			}
		}

		public PlatformSettings PlatformSettings
		{
			get
			{
				// Follows isVRMode, so the non-VR asset is returned once UserInfo forces non-VR or
				// VRMode has been cleared.
				if (this.isVRMode)
				{
					return this.VRSettings;
				}
				else
				{
					return this.NonVRSettings;
				}
			}
		}
	public static 
			BootstrapMainUI Instance { get; private set;
}

public GameObject PUNVoiceController;

[HeaderAttribute("DON'T TOUCH UNLESS YOU'RE ROBIN!!!")]
public bool VRMode = true;

[RequiredAttribute]
		public VRRig NonVRCameraRig;

[RequiredAttribute]
		public VRTK_SDKSetup SimulatorRig;

		public SSTP.FriendStatus FriendStatus
		{
			get
			{
				return this.m_friendStatus;
			}
			set
			{
				this.m_friendStatus = value;
			}
		}

public Camera UICamera2D;

[Space(10f)]
		public EventSystem EventSystem;

public GameObject WwiseGlobalObject;
	
	public GameObject WwiseBankLoader;

	
		public RuntimePerformanceConfigs RuntimePerformanceConfigsSoUnityCanLoadIt;
		[InfoBox("This is so unit viewer can set keybindings", InfoMessageType.Info, null)]
		public ShadowPresets ShadowPresetsData;
		public PlatformSettings VRSettings;
		public PlatformSettings NonVRSettings;

		public int[] NumEntityLoops = new int[10];

		public Texture2D Cursor2DTexture;

		public Texture2D BlankCursor2DTexture;

		public Texture2D TransparentCursor2DTexture;

		public int StatVersionWithClient;

		public string ForceLanguage;

		public bool NoInput;

		/// <summary>
		/// Set while Oculus input or VR focus is lost, so each loss and each regain is handled and
		/// logged only once rather than on every frame.
		/// </summary>
		private bool m_tempToHelpFindBug;

		private SSTP.FriendStatus m_friendStatus;

		public void Update()
		{
			// The focus check runs only when the active rig's controllers report the Oculus
			// platform.
			if (this.CameraRig != null && this.CameraRig.VRControls.m_controllerPlatform == ControllerSetup.ControllerPlatform.Oculus)
			{
				this._checkOculusFocusAware();
			}
		}

		private void _checkOculusFocusAware()
		{
			// Losing either kind of focus hides the local player's controllers; both must be back
			// before they are shown again.
			if (!OVRManager.hasInputFocus || !OVRManager.hasVrFocus)
			{
				if (!this.m_tempToHelpFindBug)
				{
					this.m_tempToHelpFindBug = true;
					if (Player.LocalPlayer)
					{
						Player.LocalPlayer.RenderControllers(false);
					}
					RALRENORLog.Critical(string.Concat(new object[]
					{
						"#OCULUS# ",
						__FUNCTION_.@_,
						" OVRManager.hasInputFocus: ",
						OVRManager.hasInputFocus,
						" OVRManager.hasVrFocus: ",
						OVRManager.hasVrFocus,
						" EventSystem Disabled - ",
						EventSystem.current.GetInstanceID()
					}));
				}
			}
			else if (this.m_tempToHelpFindBug)
			{
				this.m_tempToHelpFindBug = false;
				if (Player.LocalPlayer)
				{
					Player.LocalPlayer.RenderControllers(true);
				}
				RALRENORLog.Critical(string.Concat(new object[]
					{
						"#OCULUS# ",
						__FUNCTION_.@_,
						" OVRManager.hasInputFocus: ",
						OVRManager.hasInputFocus,
						" OVRManager.hasVrFocus: ",
						OVRManager.hasVrFocus,
						" EventSystem Enabled - ",
						EventSystem.current.GetInstanceID()
					}));
			}
		}

		/// <summary>
		/// Keeps at most one debug component per type: enabling a type that is already tracked does
		/// nothing, and disabling destroys the tracked instance. Removing a type that is not
		/// tracked is harmless.
		/// </summary>
		private void _updateDebugBehaviours<T>(bool enable) where T : Component
		{
			if (enable)
			{
				if (!this.m_debugComponents.ContainsKey(typeof(T)))
				{
					this.m_debugComponents[typeof(T)] = base.gameObject.EnsureComponent<T>();
				}
			}
			else
			{
				if (this.m_debugComponents.ContainsKey(typeof(T)))
				{
					UnityEngine.Object.Destroy(this.m_debugComponents[typeof(T)]);
				}
				this.m_debugComponents.Remove(typeof(T));
			}
		}

		public bool isVRMode
		{
			get
			{
				// VR mode needs both the VRMode field and no ForceNonVRMode on the current user; a
				// null UserInfo.Current leaves the decision to VRMode alone.
				return !(UserInfo.Current != null && UserInfo.Current.ForceNonVRMode) && this.VRMode;
			}
		}

		public VRRig CameraRig
		{
			get
			{
				// In VR mode the first VRRig found in the scene is cached; m_activeRig is assigned
				// nowhere else, so later lookups reuse it.
				if (this.isVRMode)
				{
					if (this.m_activeRig == null)
					{
						this.m_activeRig = UnityEngine.Object.FindObjectOfType<VRRig>();
					}
					return this.m_activeRig;
				}
				else
				{
					return this.NonVRCameraRig;
				}
			}
		
		
		
		}

		/// <summary>
		/// Instance is assigned after localization and logging but before settings load, so the
		/// static getters used afterwards see this component.
		/// </summary>
		public void Awake()
		{
			CombinationGetter.Init();
			UnitGroupSlotAssigner.Init();
			if (InitSplash.InitSplashSeen)
			{
				this.PUNVoiceController.gameObject.SetActive(false);
			}
			if (!string.IsNullOrEmpty(this.ForceLanguage))
			{
				LocalizationManager.CurrentLanguage = this.ForceLanguage;
			}
			BootstrapMainUI._logClientInfo();
			BootstrapMainUI.Instance = this;
			if (this.ShadowPresetsData)
			{
				LocalSettings.LoadSettings(this.ShadowPresetsData);
			}
			UnityEngine.Random.InitState(DateTime.Now.Millisecond);
			OptNet.NetSyncData.Init();
			OptNet.NetData.CreatePools();
			PhotonNetwork.offlineMode = true;
			// Element 0 is normally the executable path, so more than one element means real flags
			// were passed. Flags are compared upper-cased, so "-nonvr" matches as well.
			string[] commandLineArgs = Environment.GetCommandLineArgs();
			if (commandLineArgs.Length > 1)
			{
				Debug.Log("#EXE# BootstrapMainUI SOME arguments found (" + commandLineArgs.Length + "): ");
				for (int i = 0; i < commandLineArgs.Length; i++)
				{
					string arg = commandLineArgs[i].ToUpper();
					Debug.Log(i + ") " + arg);
					if (arg == "-NONVR")
					{
						Debug.Log("#EXE# -nonVR argument found - setting to NonVR");
						this.VRMode = false;
					}
					if (arg == "-JOINGAME" && i + 1 < commandLineArgs.Length)
					{
						// The value after -JOINGAME keeps its original case and is deserialized as
						// JSON into the friend status field.
						string connectString = commandLineArgs[i + 1];
						Debug.Log("#EXE# JOINGAME argument found - connectString: " + connectString);
						this.FriendStatus = new SSTP.FriendStatus();
						JsonUtil.Deserialize<SSTP.FriendStatus>(connectString, ref this.m_friendStatus);
					}
				}
			}
			else
			{
				Debug.Log("#EXE# BootstrapMainUI NO arguments found");
			}
			if (!UserInfo.Current.IgnoreSteam)
			{
				Debug.Log("#INIT# Login to Steam");
				// FindObjectsOfTypeAll also finds inactive objects, which is how a disabled
				// SteamManager is located and switched on; at least one must exist.
				Resources.FindObjectsOfTypeAll<SteamManager>()[0].gameObject.SetActive(true);
				base.gameObject.AddComponent<SteamStatsAndAchievements>();
			}
			else
			{
				//stats for non steam
				GameObject globalSystem = GameObject.Find("GlobalSystem");
				GameObject nullStats = new GameObject("NullStatsAndAchievements");
				nullStats.transform.SetParent(globalSystem.transform);
				nullStats.AddComponent<NullStatsAndAchievements>();
				
			}
			if (!UserInfo.Current.DevLobby.IsNullOrEmpty())
			{
				// With DevLobby "dev1" the lobby becomes "firstpublic_dev1" and the practice lobby
				// "RALRENORPracticeLobby_dev1".
				BootstrapMainUI.DefaultLobbyName = BootstrapMainUI.DefaultLobbyName + "_" + UserInfo.Current.DevLobby;
				BootstrapMainUI.DEFAULT_PRACTICE_LOBBY_NAME = BootstrapMainUI.DEFAULT_PRACTICE_LOBBY_NAME + "_" + UserInfo.Current.DevLobby;
				Debug.Log("#INIT# Setting custom lobby: " + BootstrapMainUI.DefaultLobbyName);
			}
			// In VR, setup waits for VRTK to report a loaded SDK setup, and the 2D UI camera is
			// hidden.
			if (this.isVRMode)
			{
				VRTK_SDKManager.SubscribeLoadedSetupChanged(new VRTK_SDKManager.LoadedSetupChangeEventHandler(this._loadedSetupChanged));
				this.UICamera2D.gameObject.SetActive(false);
			}
			else
			{
				this._loadNonVR();
			}
		}

		public void OnDestroy()
		{
		}

		private void _loadedSetupChanged(VRTK_SDKManager sender, VRTK_SDKManager.LoadedSetupChangeEventArgs e)
		{
			// The handler unsubscribes first, so it runs for the first setup change only, and in
			// simulation mode once more for the simulator rig.
			VRTK_SDKManager.UnsubscribeLoadedSetupChanged(new VRTK_SDKManager.LoadedSetupChangeEventHandler(this._loadedSetupChanged));
			if (UserInfo.Current != null && UserInfo.Current.SimulationMode && e.currentSetup != this.SimulatorRig)
			{
				sender.UnloadSDKSetup(false);
				VRTK_SDKManager.SubscribeLoadedSetupChanged(new VRTK_SDKManager.LoadedSetupChangeEventHandler(this._loadedSetupChanged));
				sender.TryLoadSDKSetup(0, true, new VRTK_SDKSetup[]
				{
					this.SimulatorRig
				});
			}
			else if (VRTK_SDKManager.ValidInstance() && base.gameObject.activeInHierarchy)
			{
				// A rig marked DisableVR drops the SDK setup and falls back to the non-VR path;
				// otherwise audio is attached to this rig.
				VRRig rig = e.currentSetup.GetComponentInChildren<VRRig>();
				if (rig.DisableVR)
				{
					sender.UnloadSDKSetup(false);
					this._loadNonVR();
				}
				else
				{
					this._setupWwise(rig);
				}
			}
		}

		private void _loadNonVR()
		{
			// Without a non-VR rig nothing is switched, so VRMode and the 2D camera stay as they
			// were.
			if (this.NonVRCameraRig == null)
			{
				return;
			}
			Application.targetFrameRate = 60;
			this.NonVRCameraRig.gameObject.SetActive(true);
			this.UICamera2D.gameObject.SetActive(true);
			CurvedUIInputModule.ControlMethod = CurvedUIInputModule.CUIControlMethod.MOUSE;
			// Clearing VRMode here makes isVRMode, CameraRig and PlatformSettings all switch to
			// their non-VR values from now on.
			this.VRMode = false;
			this._setupWwise(this.NonVRCameraRig);
		}

		private void _setupWwise(VRRig rig)
		{
			// Each call creates new copies of the Wwise objects, which then survive scene loads.
			UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate<GameObject>(this.WwiseGlobalObject));
			UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate<GameObject>(this.WwiseBankLoader));
			rig.AudioListenerObject.AddComponent<AkGameObj>();
			rig.AudioListenerObject.AddComponent<AkAudioListener>();
		}

		public void Start()
		{
			// Returns early whenever the non-VR rig is unassigned, even in VR mode.
			if (this.NonVRCameraRig == null)
			{
				return;
			}
			if (!this.isVRMode)
			{
				// In non-VR mode every StandaloneInputModule on the event system is turned on, so
				// the mouse can drive the UI.
				StandaloneInputModule[] components = this.EventSystem.GetComponents<StandaloneInputModule>();
				foreach (StandaloneInputModule standaloneInputModule in components)
				{
					standaloneInputModule.enabled = true;
				}
			}
		}

		private static void _logClientInfo()
		{
			Debug.Log(string.Format("UtcNow: {0}\n Client Version: {1}", DateTime.UtcNow, Application.version));
		}

		public static string DEFAULT_PRACTICE_LOBBY_NAME = "RALRENORPracticeLobby";

		/// <summary>
		/// Null until DefaultLobbyName is first read or set.
		/// </summary>
		private static string s_defaultLobbyName = null;
		private Dictionary<Type, Component> m_debugComponents = new Dictionary<Type, Component>();
		private VRRig m_activeRig;
	}
}
