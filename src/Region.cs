using RALRENOR.Pathfinding;
using UnityEngine;

namespace RALRENOR
{
	public interface IRegionOwner
	{
		int GodID { get; }
	}

	/// <summary>
	/// An area of the map, on a collider of layer 14; OwnerGod is null while nobody owns it.
	/// </summary>
	public class Region : MonoBehaviour
	{
		public God OwnerGod;
	}

	public static class RegionManager
	{
		/// <summary>
		/// The region hit by a ray cast down onto the layers of the mask through the point.
		/// </summary>
		public static Region GetRegionUnderPoint(Vector3 point, int layerMask)
		{
			RaycastHit hit;
			if (Physics.Raycast(new Ray(point + Vector3.up * 500f, Vector3.down), out hit, 1000f, layerMask))
			{
				return hit.collider.GetComponent<Region>();
			}
			return null;
		}
	}

	/// <summary>
	/// Ground is where a region lies.
	/// </summary>
	public class RegionGroundTester : IGroundTester
	{
		public bool IsGround(Vector3 pos)
		{
			return RegionManager.GetRegionUnderPoint(pos, 1 << 14) != null;
		}
	}
}
