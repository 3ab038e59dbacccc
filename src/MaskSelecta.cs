/*
 * Runs a paged mask picker: the current page's masks are laid out on the locators of a page
 * prefab, and the player aims a ray at them to hover or pick one. Start opens the page of the
 * player's current mask. Every page change through _swapMaskMenu scales the old masks out and
 * schedules CreateMasks after MaskReappearTime. Update ticks those delayed actions and routes each
 * ray hit to mask or arrow handling, and picking a mask calls SetNewMask on the player.
 */
using System;
using System.Collections.Generic;
using RALRENOR.UI;
using RALRENOR.Util.Extensions;
using UnityEngine;
using RALRENOR.Util;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using TMPro;

namespace RALRENOR
{
	public class MaskSelecta : MonoBehaviour
	{
		/// <summary>
		/// Static and set in Start from the VR mode; while false, Update ignores ray hits.
		/// </summary>
		public static bool Enabled;
		public MaskData MaskData;
		public GameObject SelectedMaskPrefab;
		public BoSelecta LeftArrow;
		public BoSelecta RightArrow;
		[Header("This List MUST correspond To the MaskList indices")]
		public List<MaskPageLayout> Pages;
		public TMP_Text PageTitle;
        public TMP_Text PageSubTitle;
		public Image PageIcon;
		public bool Test;
		[HideInInspector]
		public bool MasksCreated;
		public float MaskReappearTime = 1f;

		/// <summary>
		/// -1 means no mask is hovered, so the next hit on any mask hovers it again.
		/// </summary>
		private int m_lastHoveredIndex = -1;
		private Vector3 m_rayStart;
		private Vector3 m_rayDirection;
		private Image m_leftArrowIcon;
		private Image m_rightArrowIcon;
		/// <summary>
		/// Stands in for the player's mask index while Test mode drives input from the mouse.
		/// </summary>
		private int m_personalIndexTestBuffer;
		private GameObject m_Mask;
		private GameObject m_SelectedMask;
		private List<MaskBoSelecta> m_activeMasks;
		private MaskPageLayout m_activePageLocators;
		private int m_activePage;
		private DelayedActionHandler m_delayedActions = new DelayedActionHandler();
		/// <summary>
		/// Latches a page turn so that holding select turns only one page.
		/// </summary>
		private bool m_arrowSelectedLastFrame;
		private bool m_isVR;

		private const string MASK_SELECT_AUDIO = "Play_UI_Mask_Selected";

		void Start()
		{
			this.m_activeMasks = new List<MaskBoSelecta>();

			// The page whose mask matches the player's current mask index opens first.
			Enabled = m_isVR = BootstrapMainUI.Instance.isVRMode;

			this.m_leftArrowIcon = this.LeftArrow.GetComponentInChildren<Image>();
			this.m_rightArrowIcon = this.RightArrow.GetComponentInChildren<Image>();

			int maskIndex = Player.LocalPlayer.CurrentPersonalMaskIndex();
			MaskData.MaskAndLevel maskAndLevel = this.MaskData.MaskList[maskIndex];
			this.m_activePage = maskAndLevel.Page;

			this._swapMaskMenu();
		}

		public void CreateMasks()
		{
			if (this.m_activePageLocators != null)
			{
				Destroy(this.m_activePageLocators.gameObject);
			}
			// The previous page layout is destroyed first, so only one page prefab is instanced at
			// a time.
			this.m_activePageLocators = Instantiate(this.Pages[this.m_activePage], this.transform);
			var profile = PlayerProfile.CurrentPlayer;
			if (profile == null)
			{
				Debug.Log("#PROFILE# " + __FUNCTION_.@_ + " profile is null, it shoudl never be null by this point!");
				return;
			}
			// Cleared only after the profile check, so a null profile leaves the previous list in
			// place.
			this.m_activeMasks.Clear();
			for (int i = 0; i < this.MaskData.MaskList.Count; i++)
			{
				MaskData.MaskAndLevel maskAndLevel = this.MaskData.MaskList[i];
				if (maskAndLevel.Page == this.m_activePage)
				{
					int pagePositionIndex = maskAndLevel.PagePositionIndex;
					// Masks whose position index is past the page's locator count are skipped.
					if (pagePositionIndex < this.m_activePageLocators.LocatorList.Count)
					{
						Transform transform = this.m_activePageLocators.LocatorList[pagePositionIndex];
						MaskBoSelecta boSelecta = transform.gameObject.GetComponent<MaskBoSelecta>();
						boSelecta.Index = i;
						boSelecta.SelectableObject = Instantiate(this.MaskData.MaskList[i].MaskPrefab, transform);
						this.m_activeMasks.Add(boSelecta);
						bool isUnlocked = false;
						// Prize masks unlock through ownership in the profile's prizes; all other
						// masks unlock by level.
						if (maskAndLevel.PrizeItem)
						{
							if (PlayerProfile.CurrentPlayer.Prizes != null && PlayerProfile.CurrentPlayer.Prizes.MaskPrizes.IsMaskOwned(i))
							{
								isUnlocked = true;
							}
						}
						else
						{
							if (!profile.IsLevelLocked(maskAndLevel.UnlockLevel))
							{
								isUnlocked = true;
							}
						}

						if (!isUnlocked)
						{
							boSelecta.SetLock(maskAndLevel.UnlockLevel, maskAndLevel.PrizeItem);
						}
						Player localPlayer = Player.LocalPlayer;
						// The mask the player already wears is shown selected and carries the
						// selected marker.
						if (localPlayer && i == localPlayer.CurrentPersonalMaskIndex())
						{
							boSelecta.Select();
							this._positionSelectedMaskObj(boSelecta.transform);
						}
					}
				}
			}

			this.MasksCreated = true;
		}

		private void OnDrawGizmos()
		{
			Gizmos.DrawLine(this.m_rayStart, this.m_rayStart + this.m_rayDirection * 10000f);
		}

		private void Update()
		{
			if (BootstrapMainUI.Instance.NoInput)
			{
				return;
			}

			// Delayed actions tick before any input check, so a pending CreateMasks still runs
			// while the player is null or Enabled is false.
			this.m_delayedActions.UpdateDelayedActions(Time.deltaTime);

			Ray ray;
			RaycastHit raycastHit;
			Player localPlayer = Player.LocalPlayer;
			int personalIndex = 0;
			bool selectPressed = false;

			if (this.Test)
			{
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				// In Test mode a mouse ray and left-button release stand in for the player's
				// pointer and select.
				selectPressed = Input.GetMouseButtonUp(0);
				personalIndex = this.m_personalIndexTestBuffer;
			}
			else
			{
				if (localPlayer == null)
				{
					return;
				}
				selectPressed = localPlayer.IsSelectPressed();
				personalIndex = localPlayer.CurrentPersonalMaskIndex();
				ray = localPlayer.GetInputPointerRay(false);
			}
            
            if (!selectPressed)
            {
                // The arrow latch is reset before the Enabled check, so it clears even while the
                // picker is disabled.
                m_arrowSelectedLastFrame = false;
            }

            if (!Enabled)
			{
				return;
			}


            this.m_rayStart = ray.origin;
			this.m_rayDirection = ray.direction;
			// Only colliders in layer mask 512 within 10000 units count. A miss clears every mask
			// and arrow hover.
			if (!Physics.Raycast(ray, out raycastHit, 10000f, 512))
			{
				this.m_lastHoveredIndex = -1;
				this._deselectAllMaskSelectas();
				this._deselectArrowSelectas();
				return;
			}
			BoSelecta boSelecta = raycastHit.collider.gameObject.GetComponent<BoSelecta>();

			if (m_isVR)
			{
				// In VR the gaze cursor is placed at the hit point and moved to layer 0 if it is
				// on another layer.
				OVRGazePointer.instance.SetCursorStartDest(ray.origin, raycastHit.point, raycastHit.normal);
				OVRGazePointer.instance.RequestShow();
				if (OVRGazePointer.instance.gameObject.layer != 0)
				{
					OVRGazePointer.instance.gameObject.UpdateLayerRecursively(0);
				}
			}

			MaskBoSelecta maskSelecta = boSelecta as MaskBoSelecta;
			if (maskSelecta)
			{
				this._handleMaskInput(maskSelecta, selectPressed, localPlayer, personalIndex);
			}
			else if (boSelecta == this.LeftArrow)
			{
				this._handleArrowHit(boSelecta, selectPressed, true);
			}
			else if (boSelecta == this.RightArrow)
			{
				this._handleArrowHit(boSelecta, selectPressed, false);
			}
		}

		private void _handleArrowHit(BoSelecta arrow, bool selectPressed, bool left)
		{
            arrow.Hover();
            if (selectPressed)
            {
                // Holding select for five frames on an arrow turns exactly one page.
                if (this.m_arrowSelectedLastFrame)
                    return;
                this.m_arrowSelectedLastFrame = true;
                if (left)
                {
                    PageBackward();
                }
                else
                {
                    PageForward();
                }
            }
        }

		private void _handleMaskInput(MaskBoSelecta maskSelecta, bool selectedPressed, Player player, int personalIndex)
		{
			// Locked masks and masks with a negative index only clear hover.
			if (!maskSelecta.IsLocked && maskSelecta.Index >= 0)
			{
				int index = maskSelecta.Index;
				// Hover is redone only when the hovered mask changes, not on every frame.
				if (this.m_lastHoveredIndex != index)
				{
					this.m_lastHoveredIndex = index;
					this._deselectAllMaskSelectas();
					maskSelecta.Hover();
				}
				// Choosing the mask already worn does nothing.
				if (selectedPressed && index != personalIndex)
				{
					this._deselectLastSelected(personalIndex);
					if (player)
					{
						player.SetNewMask(index);
					}
					if (this.Test)
					{
						this.m_personalIndexTestBuffer = index;
					}

					maskSelecta.Select();
					this._positionSelectedMaskObj(maskSelecta.transform);
					AkSoundEngine.PostEvent(MASK_SELECT_AUDIO, maskSelecta.gameObject);
				}
			}
			else
			{
				this.m_lastHoveredIndex = -1;
				this._deselectAllMaskSelectas();
			}
		}

		private void _positionSelectedMaskObj(Transform parent)
		{
			// A single marker is made lazily; after _swapMaskMenu destroys it, the next call makes
			// a new one. Identity local transform centres it on the chosen mask.
			if (this.m_SelectedMask == null)
			{
				this.m_SelectedMask = UnityEngine.Object.Instantiate(this.SelectedMaskPrefab);
			}
			this.m_SelectedMask.transform.parent = parent;
			this.m_SelectedMask.transform.SetIdentityLocal();
		}

		private void _deselectAllMaskSelectas()
		{
			// Reaches only active MaskBoSelecta children of this picker.
			BoSelecta[] componentsInChildren = base.GetComponentsInChildren<MaskBoSelecta>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				BoSelecta boSelecta = componentsInChildren[i];
				boSelecta.UnHover();
			}
		}

		private void _deselectArrowSelectas()
		{
			this.LeftArrow.UnHover();
			this.RightArrow.UnHover();
		}

		private void _deselectLastSelected(int index)
		{
			for (int i = 0; i < this.m_activeMasks.Count; i++)
			{
				MaskBoSelecta maskBoSelecta = this.m_activeMasks[i];
				if (maskBoSelecta.Index == index)
				{
					maskBoSelecta.DeSelect();
				}
			}
		}

		[Button("Forward")]
		public void PageForward()
		{
			// With three pages, paging forward from page 2 does nothing.
			if (this.m_activePage < this.Pages.Count - 1)
			{
				this.m_activePage++;
				this._swapMaskMenu();
			}
		}

		[Button("Backward")]
		public void PageBackward()
		{
			if (this.m_activePage > 0)
			{
				this.m_activePage--;
				this._swapMaskMenu();
			}
		}

		private void _swapMaskMenu()
		{
			// The selected marker is destroyed on every page change and rebuilt by CreateMasks.
			UnityEngine.Object.Destroy(this.m_SelectedMask);
			for (int i = 0; i < this.m_activeMasks.Count; i++)
			{
				this.m_activeMasks[i].ScaleOut();
			}
			this.PageTitle.SetLocTerm(this.Pages[this.m_activePage].PageTitleKey);
            this.PageSubTitle.SetLocTerm(this.Pages[this.m_activePage].PageSubTitleKey);
            this.PageIcon.sprite = this.Pages[this.m_activePage].PageIcon;
			// Each arrow shows the icon of the page it leads to; a hidden arrow has its scale
			// reset to one.
			if (this.m_activePage > 0)
			{
				this.LeftArrow.gameObject.SetActive(true);
				this.m_leftArrowIcon.sprite = this.Pages[this.m_activePage - 1].PageIcon;
			}
			else
			{
				this.LeftArrow.gameObject.SetActive(false);
				this.LeftArrow.transform.localScale = Vector3.one;
			}
			if (this.m_activePage < this.Pages.Count - 1)
			{
				this.RightArrow.gameObject.SetActive(true);
				this.m_rightArrowIcon.sprite = this.Pages[this.m_activePage + 1].PageIcon;
			}
			else
			{
				this.RightArrow.gameObject.SetActive(false);
				this.RightArrow.transform.localScale = Vector3.one;
			}

			// Pending actions are cleared, so rapid paging builds only the last page chosen.
			this.m_delayedActions.Clear();
			this.m_delayedActions.Add(this.CreateMasks, this.MaskReappearTime);
		}
	}
}
