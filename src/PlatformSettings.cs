/*
 * Asset of per-platform display and pause-scroll options; BootstrapMainUI uses one asset for VR
 * and another for non-VR.
 */
using UnityEngine;

namespace RALRENOR
{
	[CreateAssetMenu(menuName = "RALRENOR/Platform Settings")]
	public class PlatformSettings : ScriptableObject
	{
		public LayerMask PauseScrollCollisionLayers;
		public bool PauseScrollOnLayer;
		public bool PauseScrollHeadHeight;
		public bool PauseScrollFollowMode;
		public bool PauseScrollAvoidObstacles;
		public bool PauseScrollBillboard;
		public bool ManaCursor3D = true;
		public bool ChooserWidget3D = true;
		public bool TowerAttackedExclamation = true;
		public bool TowerSkull = true;
		/// <summary>
		/// Scale and distance defaults for the pause scroll: 0.1 scale, 6 units away, 3 at least.
		/// </summary>
		public float PauseScrollScale = 0.1f;
		public float PauseScrollDistance = 6f;
		public float PauseScrollMinDistance = 3f;
		public bool AlarmInPauseScroll = true;
		public bool UseVRControllers = true;
		public bool UseMatchInfoText;
	}
}
