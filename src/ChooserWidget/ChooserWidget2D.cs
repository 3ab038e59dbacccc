/*
 * A ChooserWidget that also holds a transform for its card container.
 */
using UnityEngine;

namespace RALRENOR
{
	public class ChooserWidget2D : ChooserWidget
	{
		public Transform WidgetCardContainer;
	}
}
