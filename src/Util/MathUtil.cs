using UnityEngine;

namespace RALRENOR
{
	// In RALRENOR rather than RALRENOR.Util: the goals that use it have no using of Util.
	public static class MathUtil
	{
		public static bool WithinDistance(Vector3 a, Vector3 b, float distance)
		{
			return (a - b).sqrMagnitude <= distance * distance;
		}
	}
}
