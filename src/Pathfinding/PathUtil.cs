/*
 * Sums the straight distances between consecutive path corners. Corners (0,0,0), (3,4,0), (3,4,2)
 * give 5 + 2 = 7, and fewer than two corners give 0.
 */
using UnityEngine;

namespace RALRENOR.Pathfinding
{
	public static class PathUtil
	{
		public static float PathLength(Vector3[] corners)
		{
			float length = 0;
			for (int i = 1; i < corners.Length; i++)
			{
				length += Vector3.Distance(corners[i - 1], corners[i]);
			}
			return length;
		}
	}
}
