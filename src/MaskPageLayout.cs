/*
 * Describes one mask page: locator transforms, localization keys for its title and subtitle, and
 * an icon.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RALRENOR
{
	public class MaskPageLayout : MonoBehaviour
	{
		public List<Transform> LocatorList = new List<Transform>();
		public string PageTitleKey;
		public string PageSubTitleKey;
		public Sprite PageIcon;
	}
}
