using System;
using System.Collections.Generic;
using System.Linq;
using RALRENOR.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RALRENOR.Example
{
	/// <summary>
	/// The mask picker as its scene would hold it: three pages of three locators (x = -3, 0, 3) between
	/// two arrows (x = -6, 6), all on layer 9, seen by a main camera whose mouse ray goes straight
	/// ahead from (mouse x, mouse y), so the mouse position of a thing is its position.
	/// </summary>
	public class MaskScene
	{
		public MaskSelecta Selecta;
		public Player Player;
		public readonly List<string> Notes = new List<string>();

		// Masks: page, position on the page, prize (1), unlock level. The profile is level 2 and owns prize 3.
		private static readonly int[,] s_masks = { { 0, 0, 0, 0 }, { 0, 1, 0, 1 }, { 0, 2, 0, 5 }, { 1, 0, 1, 0 }, { 1, 1, 1, 0 }, { 2, 0, 0, 0 } };

		// From its frame, for ten frames, the mouse is at (x, 0) with the button held from the next frame
		// for the given count; the state is noted at the end.
		private static readonly (int Frame, float X, int Held, string Label)[] s_script =
		{
			(0, 10f, 0, "opened"), (10, 0f, 4, "locked prize mask 4 pressed"), (20, -6f, 6, "left arrow held 6 frames"),
			(30, 0f, 0, "mask 1 pointed at"), (40, 0f, 3, "mask 1 pressed"), (50, 3f, 4, "locked mask 2 pressed"),
			(60, 6f, 8, "right arrow held 8 frames")
		};

		public static MaskScene Build(Player player)
		{
			var scene = new MaskScene { Player = player };
			player.SetNewMask(3);
			PlayerProfile.CurrentPlayer = new PlayerProfile { Level = 2, Prizes = new PrizeInventory() };
			PlayerProfile.CurrentPlayer.Prizes.MaskPrizes.OwnedMasks.Add(3);
			var camera = new GameObject("MainCamera").AddComponent<Camera>();
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0f, 0f, -10f);
			new GameObject("OVRGazePointer").AddComponent<OVRGazePointer>().gameObject.layer = 5;

			MaskSelecta selecta = scene.Selecta = new GameObject("MaskSelecta").AddComponent<MaskSelecta>();
			selecta.MaskReappearTime = 0.1f;
			selecta.SelectedMaskPrefab = EngineHost.Prefab("SelectedMask");
			selecta.PageTitle = new GameObject("PageTitle").AddComponent<TMP_Text>();
			selecta.PageSubTitle = new GameObject("PageSubTitle").AddComponent<TMP_Text>();
			selecta.PageIcon = new GameObject("PageIcon").AddComponent<Image>();
			selecta.LeftArrow = _selectable<BoSelecta>("LeftArrow", selecta.transform, -6f);
			selecta.RightArrow = _selectable<BoSelecta>("RightArrow", selecta.transform, 6f);
			foreach (BoSelecta arrow in new[] { selecta.LeftArrow, selecta.RightArrow })
			{
				new GameObject("Icon").AddComponent<Image>().transform.SetParent(arrow.transform);
			}
			selecta.MaskData = ScriptableObject.CreateInstance<MaskData>();
			for (int i = 0; i < s_masks.GetLength(0); i++)
			{
				selecta.MaskData.MaskList.Add(new MaskData.MaskAndLevel { Page = s_masks[i, 0], PagePositionIndex = s_masks[i, 1], PrizeItem = s_masks[i, 2] == 1, UnlockLevel = s_masks[i, 3], MaskPrefab = EngineHost.Prefab("Mask" + i) });
			}
			selecta.Pages = new List<MaskPageLayout>();
			for (int p = 0; p < 3; p++)
			{
				var page = EngineHost.Prefab("MaskPage" + p).AddComponent<MaskPageLayout>();
				page.PageTitleKey = "Masks/Page" + p;
				page.PageSubTitleKey = "Masks/Page" + p + "Sub";
				page.PageIcon = new Sprite { name = "Page" + p + "Icon" };
				for (int l = 0; l < 3; l++)
				{
					var locator = _selectable<MaskBoSelecta>("Locator" + l, page.transform, 3f * l - 3f);
					locator.UnlockLevelText = new GameObject("UnlockLevel").AddComponent<TMP_Text>();
					locator.UnlockLevelText.transform.SetParent(locator.transform);
					page.LocatorList.Add(locator.transform);
				}
				selecta.Pages.Add(page);
			}
			return scene;
		}

		private static T _selectable<T>(string name, Transform parent, float x) where T : BoSelecta
		{
			var go = new GameObject(name) { layer = 9 };
			go.AddComponent<BoxCollider>();
			go.transform.SetParent(parent);
			go.transform.localPosition = new Vector3(x, 0f, 0f);
			return go.AddComponent<T>();
		}

		/// <summary>Sets the scripted mouse input for this frame; call before the frame runs.</summary>
		public void Step(int frame)
		{
			foreach (var step in s_script.Where(s => frame >= s.Frame && frame < s.Frame + 10))
			{
				Input.mousePosition = new Vector3(step.X, 0f, 0f);
				Input.MouseButtonHeld = frame > step.Frame && frame <= step.Frame + step.Held;
				if (frame == step.Frame + 9)
				{
					this.Notes.Add(step.Label + ": " + this.State());
				}
			}
		}

		public string State()
		{
			IEnumerable<string> masks = this.Selecta.GetComponentsInChildren<MaskBoSelecta>().Where(m => m.Index >= 0).Select(m => m.Index
				+ (m.IsLocked ? " locked" + (m.UnlockLevelText.text == "" ? "" : " at level " + m.UnlockLevelText.text) : "")
				+ (m.IsSelected ? " selected" : "") + (m.transform.localScale.x > 1f ? " hovered" : ""));
			GameObject marker = GameObject.Find("SelectedMask(Clone)");
			return string.Format("page {0} ({1}), masks [{2}], player mask {3}, marker on {4}, arrows {5} / {6}", this.Selecta.PageTitle.text, this.Selecta.PageIcon.sprite.name,
				string.Join(", ", masks), this.Player.CurrentPersonalMaskIndex(), marker ? marker.transform.parent.GetComponent<MaskBoSelecta>().Index.ToString() : "none",
				_arrow(this.Selecta.LeftArrow), _arrow(this.Selecta.RightArrow));
		}

		private static string _arrow(BoSelecta arrow)
		{
			return arrow.gameObject.activeSelf ? arrow.GetComponentInChildren<Image>().sprite.name : "hidden";
		}

		public void PrintSummary()
		{
			Console.WriteLine("== Mask picker ==");
			Console.WriteLine("enabled: " + MaskSelecta.Enabled + ", gaze pointer layer: " + OVRGazePointer.instance.gameObject.layer);
			foreach (string note in this.Notes)
			{
				Console.WriteLine(note);
			}
		}
	}
}
