using System;
using System.Linq;
using UnityEngine;

namespace RALRENOR.Example
{
	/// <summary>
	/// Does Unity's part: builds the scene, runs frames with scripted input and prints the log, then
	/// a summary of each job. Unity's own flags (-nonVR, -JOINGAME json) are read by the game;
	/// -steamvr and -disablevr choose the headset rig.
	/// </summary>
	public static class Program
	{
		public const float FrameTime = 1f / 60f;

		public static void Main(string[] args)
		{
			var headset = args.Contains("-steamvr") ? ControllerSetup.ControllerPlatform.SteamVR : ControllerSetup.ControllerPlatform.Oculus;
			BootstrapScene bootstrap = BootstrapScene.Build(headset, args.Contains("-disablevr"));
			MaskScene masks = MaskScene.Build(bootstrap.Player);
			MercenaryScene mercenary = MercenaryScene.Build(bootstrap);
			AIScene ai = AIScene.Build(mercenary.God);
			MatchScene match = ai.Match;
			EngineHost.Load();
			match.Command();
			for (int frame = 0; frame < 360; frame++)
			{
				// Scripted input: the headset loses focus for a few frames; the overlay's scene
				// foldout is clicked once.
				OVRManager.hasInputFocus = frame < 10 || frame >= 15;
				if (frame == 20)
				{
					GUILayout.Click("Main");
				}
				masks.Step(frame);
				// The mercenary widget opens on the unit cards; one is clicked.
				if (frame == 30)
				{
					mercenary.Open();
				}
				if (frame == 40)
				{
					mercenary.Click(CardName.Wizard);
				}
				EngineHost.Frame(FrameTime);
			}
			bootstrap.PrintSummary();
			masks.PrintSummary();
			mercenary.PrintSummary();
			match.PrintSummary();
			ai.PrintSummary();
		}
	}
}
