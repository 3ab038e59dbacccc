/*
 * Draws text as an immediate-mode GUI label, 1000 by 20 pixels, at the given point.
 */
using UnityEngine;

namespace RALRENOR.Util
{
	public static class DrawUtil
	{
		public static void ReleaseDrawString(string text, Vector2 position)
		{
			GUI.Label(new Rect(position.x, position.y, 1000f, 20f), text);
		}
	}
}
