/*
 * Holds primary and secondary slot transforms set in the inspector.
 */
using UnityEngine;

namespace RALRENOR
{
	public class MenuLayout : MonoBehaviour
	{
		public Transform[] PrimarySlots;

		public Transform[] SecondarySlots;
	}
}
