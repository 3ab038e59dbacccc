using UnityEngine;

namespace RALRENOR
{
	public class Player : MonoBehaviour
	{
		/// <summary>
		/// The player that woke last.
		/// </summary>
		public static Player LocalPlayer { get; private set; }

		public GameObject[] Controllers = new GameObject[0];

		public void Awake()
		{
			Player.LocalPlayer = this;
		}

		public void RenderControllers(bool render)
		{
			for (int i = 0; i < this.Controllers.Length; i++)
			{
				this.Controllers[i].SetActive(render);
			}
		}
	}
}
