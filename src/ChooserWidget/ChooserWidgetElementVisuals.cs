/*
 * Keeps the availability flag that ChooserWidget.FinishHandUpdate sets for each shown card.
 */
using UnityEngine;

namespace RALRENOR
{
	public class ChooserWidgetElementVisuals : MonoBehaviour
	{
		public bool IsAvailable { get; private set; }

		public void SignalAvailability(bool available)
		{
			this.IsAvailable = available;
		}
	}
}
