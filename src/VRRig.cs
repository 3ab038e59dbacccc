using UnityEngine;

namespace RALRENOR
{
	/// <summary>
	/// A camera rig: its controls, whether it runs without a headset, and where the audio listener sits.
	/// </summary>
	public class VRRig : MonoBehaviour
	{
		public ControllerSetup VRControls;

		public bool DisableVR;

		public GameObject AudioListenerObject;
	}
}
