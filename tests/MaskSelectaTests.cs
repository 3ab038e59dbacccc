/*
 * Drives the mask picker frame by frame. Each test builds a fresh scene around a player wearing a
 * given mask and loads it. It then moves the simulated mouse, steps frames and reads either the
 * picker's summary string or its objects. _start and _frames are the only ways the tests touch
 * input and time. Dispose resets the static profile and host after every test so nothing leaks
 * into the next one.
 */
using System;
using System.IO;
using System.Linq;
using RALRENOR;
using RALRENOR.Example;
using UnityEngine;
using Xunit;

public class MaskSelectaTests : IDisposable
{
	// Masks 0-2 are on page 0 (2 needs level 5), prize masks 3 (owned) and 4 on page 1, mask 5 on page 2.
	private static MaskScene _start(int mask)
	{
		EngineHost.Clear();
		MaskScene scene = MaskScene.Build(BootstrapScene.Build(ControllerSetup.ControllerPlatform.Oculus, false).Player);
		// The mask is set before Load; the first test shows the picker then opens on the page
		// holding that mask.
		scene.Player.SetNewMask(mask);
		EngineHost.Load();
		return scene;
	}

	// Runs frames with the mouse at (x, 0): locators are at -3, 0, 3, arrows at -6 and 6.
	private static void _frames(int count, float x = 100f, bool held = false)
	{
		// Input is set once and held for the whole batch. The default x of 100 is clear of every
		// locator and arrow. A press is a batch with held true followed by a batch with held
		// false.
		Input.mousePosition = new Vector3(x, 0f, 0f);
		Input.MouseButtonHeld = held;
		for (int i = 0; i < count; i++)
		{
			EngineHost.Frame(Program.FrameTime);
		}
	}

	public void Dispose()
	{
		PlayerProfile.CurrentPlayer = null;
		EngineHost.Clear();
	}

	[Fact]
	public void OpensOnTheCurrentMasksPageAndBuildsItAfterTheDelay()
	{
		MaskScene scene = _start(3);
		_frames(5);
		// The page title changes at once, but masks are built only after a delay: they are missing
		// after 5 frames and present after 7.
		Assert.False(scene.Selecta.MasksCreated);
		Assert.Equal("Masks/Page1", scene.Selecta.PageTitle.text);
		_frames(2);
		Assert.Equal("page Masks/Page1 (Page1Icon), masks [3 selected, 4 locked], player mask 3, marker on 3, arrows Page0Icon / Page2Icon", scene.State());
	}

	[Fact]
	public void PressingAMaskSelectsItUnlessLocked()
	{
		MaskScene scene = _start(0);
		_frames(10, 0f);
		Assert.Contains("masks [0 selected, 1 hovered, 2 locked at level 5]", scene.State());
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		// Holding over mask 1 selects it and plays one sound on Locator1. The later press over
		// mask 2, locked at level 5, plays nothing, so the log holds exactly one line.
		_frames(2, 0f, true);
		_frames(1, 3f);
		_frames(2, 3f, true);
		Console.SetOut(stdout);
		Assert.Equal("#WWISE# Play_UI_Mask_Selected on Locator1" + Environment.NewLine, log.ToString());
		Assert.Contains("masks [0, 1 selected, 2 locked at level 5], player mask 1, marker on 1", scene.State());
	}

	[Fact]
	public void EachArrowPressTurnsOnePageAndStopsAtTheEnds()
	{
		MaskScene scene = _start(0);
		// Ten held frames over the right arrow still turn only one page; the one released frame is
		// what lets the next hold turn another.
		_frames(10, 6f, true);
		Assert.EndsWith("arrows Page0Icon / Page2Icon", scene.State());
		_frames(1, 6f);
		_frames(10, 6f, true);
		Assert.Equal("Masks/Page2", scene.Selecta.PageTitle.text);
		Assert.False(scene.Selecta.RightArrow.gameObject.activeSelf);
		// On the last page, with the right arrow hidden, PageForward changes nothing. Mask 0 is
		// not on this page, so no marker shows.
		scene.Selecta.PageForward();
		_frames(10);
		Assert.EndsWith("masks [5], player mask 0, marker on none, arrows Page1Icon / hidden", scene.State());
	}

	[Fact]
	public void InDesktopModeThePickerStaysOffAndTheFirstPageHasNoPageBefore()
	{
		EngineHost.Clear();
		MaskScene scene = MaskScene.Build(BootstrapScene.Build(ControllerSetup.ControllerPlatform.Oculus, true).Player);
		scene.Player.SetNewMask(0);
		EngineHost.Load();
		_frames(10);
		string state = scene.State();
		// With the desktop flag, hovering and pressing over mask 1 leave the state unchanged, and
		// PageBackward on page 0 does nothing.
		_frames(10, 0f);
		_frames(3, 0f, true);
		Assert.Equal(state, scene.State());
		scene.Selecta.PageBackward();
		_frames(10);
		Assert.Equal(state, scene.State());
	}

	[Fact]
	public void QuickPageTurnsBuildOnlyTheLastPageAFullDelayAfterIt()
	{
		MaskScene scene = _start(0);
		_frames(10);
		scene.Selecta.PageForward();
		_frames(4);
		// This second turn comes only 4 frames after the first, inside the delay. Page 1 is never
		// built, and the old page 0 stays with every mask scaled to zero until 7 frames after the
		// last turn.
		scene.Selecta.PageForward();
		_frames(5);
		Assert.Equal("MaskPage0(Clone)", scene.Selecta.GetComponentInChildren<MaskPageLayout>().name);
		Assert.All(scene.Selecta.GetComponentsInChildren<MaskBoSelecta>(), m => Assert.True(m.transform.localScale == Vector3.zero));
		_frames(2);
		Assert.Equal("MaskPage2(Clone)", scene.Selecta.GetComponentInChildren<MaskPageLayout>().name);
	}

	[Fact]
	public void PrizeMasksNeedTheProfilesPrizesAndLevelMasksUnlockAtTheirLevel()
	{
		MaskScene scene = _start(0);
		PlayerProfile.CurrentPlayer.Level = 5;
		// Level 5 unlocks mask 2, while null prizes lock both prize masks, even mask 3, which the
		// player owns.
		PlayerProfile.CurrentPlayer.Prizes = null;
		_frames(10);
		Assert.Contains("masks [0 selected, 1, 2]", scene.State());
		scene.Selecta.PageForward();
		_frames(10);
		Assert.Contains("masks [3 locked, 4 locked]", scene.State());
	}
}
