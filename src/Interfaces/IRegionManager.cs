/*
 * Asks whether a region owner may spawn something at a given world position.
 */
using UnityEngine;

namespace RALRENOR.Interfaces
{
	public interface IRegionManager
	{
		bool CanSpawn(IRegionOwner god, Vector3 pos);
	}
}
