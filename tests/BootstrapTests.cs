/*
 * Tests how the bootstrap scene picks VR or desktop mode, the rig, audio listener, input and
 * tunnel overlay. It also checks how a UserInfo.json file and command-line flags change lobbies
 * and Steam, and what the debug overlays draw. _start rebuilds a BootstrapScene for a headset
 * platform, loads it and runs the given number of frames. xUnit makes a fresh instance per test
 * and calls Dispose after each one, resetting the static state the tests change.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using RALRENOR;
using RALRENOR.Achievement.StorageImpl;
using RALRENOR.Example;
using RALRENOR.UI.CurvedUI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Platform = RALRENOR.ControllerSetup.ControllerPlatform;

public class BootstrapTests : IDisposable
{
	/// <summary>
	/// Frames default to 1 because the loaded rig's listener only appears once a frame has run; the
	/// simulation test asks for 2.
	/// </summary>
	private static BootstrapScene _start(Platform headset = Platform.Oculus, bool disableVR = false, int frames = 1)
	{
		EngineHost.Clear();
		BootstrapScene scene = BootstrapScene.Build(headset, disableVR);
		EngineHost.Load();
		for (int i = 0; i < frames; i++)
		{
			EngineHost.Frame(Program.FrameTime);
		}
		return scene;
	}

	public void Dispose()
	{
		// These values are static, so without this reset one test's settings, such as the "_qa"
		// lobby suffix or lost Oculus focus, would carry into the next test.
		typeof(UserInfo).GetField("s_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(BootstrapMainUI).GetField("s_defaultLobbyName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		BootstrapMainUI.DEFAULT_PRACTICE_LOBBY_NAME = "RALRENORPracticeLobby";
		OVRManager.hasInputFocus = true;
		EngineHost.Clear();
	}

	[Fact]
	public void ForcedDesktopModeUsesTheDesktopRigAndMouse()
	{
		UserInfo.Current.ForceNonVRMode = true;
		// The control method starts at GAZE so the test shows the bootstrap switching it to MOUSE.
		CurvedUIInputModule.ControlMethod = CurvedUIInputModule.CUIControlMethod.GAZE;
		BootstrapScene scene = _start();
		Assert.Same(scene.Bootstrap.NonVRSettings, scene.Bootstrap.PlatformSettings);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.True(scene.Bootstrap.UICamera2D.gameObject.activeSelf);
		Assert.Equal(CurvedUIInputModule.CUIControlMethod.MOUSE, CurvedUIInputModule.ControlMethod);
		Assert.Same(scene.DesktopRig.AudioListenerObject, scene.WwiseListener);
		Assert.All(scene.EventSystem.GetComponents<StandaloneInputModule>(), m => Assert.True(m.enabled));
	}

	[Fact]
	public void VRModeSetsWwiseUpOnTheLoadedRigOnly()
	{
		EngineHost.Clear();
		BootstrapScene scene = BootstrapScene.Build(Platform.Oculus, false);
		EngineHost.Load();
		// Checked after Load but before any frame: no listener is attached yet. One frame later it
		// is on the headset rig.
		Assert.False(scene.Bootstrap.UICamera2D.gameObject.activeSelf);
		Assert.Null(scene.WwiseListener);
		EngineHost.Frame(Program.FrameTime);
		Assert.Same(scene.HeadsetRig.AudioListenerObject, scene.WwiseListener);
		Assert.Same(scene.Bootstrap.VRSettings, scene.Bootstrap.PlatformSettings);
		Assert.All(scene.EventSystem.GetComponents<StandaloneInputModule>(), m => Assert.False(m.enabled));
	}

	[Fact]
	public void ARigThatDisablesVRFallsBackToDesktop()
	{
		BootstrapScene scene = _start(disableVR: true);
		Assert.False(scene.Bootstrap.isVRMode);
		Assert.False(scene.HeadsetRig.gameObject.activeInHierarchy);
		Assert.Same(scene.DesktopRig.AudioListenerObject, scene.WwiseListener);
	}

	[Fact]
	public void UserInfoFileSetsLobbiesAndStats()
	{
		// The file is written to the working directory and removed in finally, and the cached
		// UserInfo is cleared so this start reads it. DevLobby "qa" adds "_qa" to both lobby
		// names, and IgnoreSteam gives null stats and an inactive SteamManager.
		File.WriteAllText("UserInfo.json", "{\"DevLobby\": \"qa\", \"IgnoreSteam\": true}");
		typeof(UserInfo).GetField("s_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		try
		{
			BootstrapScene scene = _start();
			Assert.Equal("firstpublic_qa", BootstrapMainUI.DefaultLobbyName);
			Assert.Equal("RALRENORPracticeLobby_qa", BootstrapMainUI.DEFAULT_PRACTICE_LOBBY_NAME);
			Assert.NotNull(scene.GlobalSystem.GetComponentInChildren<NullStatsAndAchievements>());
			Assert.False(Resources.FindObjectsOfTypeAll<SteamManager>()[0].gameObject.activeSelf);
		}
		finally
		{
			File.Delete("UserInfo.json");
		}
	}

	[Fact]
	public void SimulationModeLoadsTheSimulatorRigAndKeepsTheTunnelsBaseValues()
	{
		UserInfo.Current.SimulationMode = true;
		BootstrapScene scene = _start(frames: 2);
		Assert.Same(scene.Bootstrap.SimulatorRig, VRTK.VRTK_SDKManager.instance.loadedSetup);
		Assert.Same(scene.Bootstrap.SimulatorRig.GetComponentInChildren<VRRig>().AudioListenerObject, scene.WwiseListener);
		// The simulator brings no tunnel overrides, so the base values 0.1 and 0.5 stay.
		Assert.Equal(0.1f, scene.Tunnel.initialEffectSize);
		Assert.Equal(0.5f, scene.Tunnel.maximumEffectSize);
	}

	[Theory]
	[InlineData("-nonVR -JOINGAME {}", "mode: desktop", "friend status from -JOINGAME: set")]
	[InlineData("-JOINGAME", "mode: VR", "friend status from -JOINGAME: not set")]
	public void TheProgramReadsUnitysFlagsFromItsCommandLine(string flags, string mode, string friendStatus)
	{
		// The program runs in its own dotnet process so Main parses a real command line. -nonVR
		// selects desktop mode and "-JOINGAME {}" sets the friend status, while a bare -JOINGAME
		// leaves it unset.
		var start = new System.Diagnostics.ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " " + flags) { RedirectStandardOutput = true };
		using var process = System.Diagnostics.Process.Start(start);
		// Output is read to the end before WaitForExit so a full pipe cannot stall the child.
		// Lines are split on '\n', and the TrimEnd below drops any '\r' before comparing.
		string[] output = process.StandardOutput.ReadToEnd().Split('\n');
		process.WaitForExit();
		Assert.Contains(output, l => l.StartsWith(mode + ","));
		Assert.Contains(friendStatus, output.Select(l => l.TrimEnd()));
	}

	[Fact]
	public void SteamIsStartedUnlessIgnored()
	{
		BootstrapScene scene = _start();
		Assert.True(Resources.FindObjectsOfTypeAll<SteamManager>()[0].gameObject.activeSelf);
		Assert.NotNull(scene.Bootstrap.GetComponent<SteamStatsAndAchievements>());
		Assert.Equal("firstpublic", BootstrapMainUI.DefaultLobbyName);
	}

	[Fact]
	public void LosingOculusFocusHidesControllersAndLogsOnce()
	{
		BootstrapScene scene = _start();
		var log = new StringWriter();
		TextWriter stdout = Console.Out;
		// Console output is captured so the "#OCULUS#" lines can be counted, and it is restored in
		// finally even if an assert fails. Two frames pass without focus, yet exactly one
		// "Disabled" line is expected, so the change is logged once and not every frame.
		Console.SetOut(log);
		try
		{
			OVRManager.hasInputFocus = false;
			EngineHost.Frame(Program.FrameTime);
			EngineHost.Frame(Program.FrameTime);
			Assert.All(scene.Player.Controllers, c => Assert.False(c.activeSelf));
			OVRManager.hasInputFocus = true;
			EngineHost.Frame(Program.FrameTime);
		}
		finally
		{
			Console.SetOut(stdout);
		}
		Assert.All(scene.Player.Controllers, c => Assert.True(c.activeSelf));
		string[] lines = log.ToString().Split('\n');
		Assert.Single(lines, l => l.Contains("#OCULUS#") && l.Contains("EventSystem Disabled"));
		Assert.Single(lines, l => l.Contains("#OCULUS#") && l.Contains("EventSystem Enabled"));
	}

	[Fact]
	public void OverlaysDrawTheSceneTreeAndNetInfo()
	{
		_start();
		// Tree lines carry one dash per depth level and show [ ] while collapsed. Children appear
		// only after Main is clicked and a frame redraws, and expanding [VRTK_SDKManager] shows
		// SDKSetup Oculus two levels down.
		Assert.Contains("toggle [ ] Main", GUI.Drawn);
		Assert.DoesNotContain("toggle [ ] -GlobalSystem", GUI.Drawn);
		Assert.Contains(GUI.Drawn, l => l.StartsWith("label (10, 20): master:True lobby:"));
		GUILayout.Click("Main");
		EngineHost.Frame(Program.FrameTime);
		Assert.Contains("toggle [x] Main", GUI.Drawn);
		Assert.Contains("toggle [ ] -GlobalSystem", GUI.Drawn);
		GUILayout.Click("-[VRTK_SDKManager]");
		EngineHost.Frame(Program.FrameTime);
		Assert.Contains("toggle [ ] --SDKSetup Oculus", GUI.Drawn);
	}

	[Theory]
	[InlineData(Platform.Oculus, 0.5f)]
	[InlineData(Platform.SteamVR, 0.3f)]
	[InlineData(Platform.Simulator, 0.9f)]
	public void TunnelOverlayTakesThePlatformsOverrides(Platform platform, float maximum)
	{
		EngineHost.Clear();
		BootstrapScene scene = BootstrapScene.Build(platform, false);
		// Overrides are set before Load so they are in place when the overlay first runs.
		// Simulator has no override and keeps 0.9, and only SteamVR has a feather override, so the
		// others keep 0.1.
		scene.Tunnel.maximumEffectSize = 0.9f;
		scene.Tunnel.maximumEffectSizeOculusOverride = 0.5f;
		scene.Tunnel.maximumEffectSizeSteamVROverride = 0.3f;
		scene.Tunnel.featherSizeSteamVROverride = 0.2f;
		EngineHost.Load();
		EngineHost.Frame(Program.FrameTime);
		Assert.Equal(maximum, scene.Tunnel.maximumEffectSize);
		Assert.Equal(platform == Platform.SteamVR ? 0.2f : 0.1f, scene.Tunnel.featherSize);
		Assert.True(scene.Tunnel.gameObject.activeSelf);
	}

	[Fact]
	public void TunnelOverlaySwitchesOffWithoutVR()
	{
		BootstrapScene scene = _start(disableVR: true);
		Assert.False(scene.Tunnel.gameObject.activeSelf);
	}
}
