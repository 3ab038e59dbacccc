using UnityEngine;

namespace RALRENOR
{
	/// <summary>
	/// The headset platform of a camera rig.
	/// </summary>
	public class ControllerSetup : MonoBehaviour
	{
		public enum ControllerPlatform
		{
			Oculus,
			SteamVR,
			NonVRKeyboard,
			NonVRJoypad,
			Simulator
		}

		public ControllerPlatform m_controllerPlatform;

		public ControllerPlatform controllerPlatform
		{
			get { return this.m_controllerPlatform; }
		}
	}
}
