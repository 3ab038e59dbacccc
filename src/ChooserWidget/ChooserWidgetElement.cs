/*
 * One card shown by a chooser. It holds its data and visuals, and counts as locked while its
 * unlock level is above the current player's level.
 */
using UnityEngine;

namespace RALRENOR
{
	/// <summary>
	/// One card shown by a ChooserWidget.
	/// </summary>
	public class ChooserWidgetElement : MonoBehaviour
	{
		public ChooserWidgetElementData Data;

		public ChooserWidgetElementVisuals Visuals;

		/// <summary>
		/// When set, FinishHandUpdate leaves this card's availability as it is.
		/// </summary>
		public bool IgnoreAvailabilityUpdate;

		public bool IsSelected { get; private set; }

		public bool IsCardLocked()
		{
			return PlayerProfile.CurrentPlayer.IsLevelLocked(this.Data.UnlockLevel);
		}

		public void SignalSelected(bool selected)
		{
			this.IsSelected = selected;
		}
	}
}
