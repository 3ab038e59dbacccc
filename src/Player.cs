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

		private int m_personalMaskIndex;

		public int CurrentPersonalMaskIndex()
		{
			return this.m_personalMaskIndex;
		}

		public void SetNewMask(int index)
		{
			this.m_personalMaskIndex = index;
		}

		public bool IsSelectPressed()
		{
			return Input.GetMouseButton(0);
		}

		// One mouse pointer stands for either hand here, so the flag changes nothing.
		public Ray GetInputPointerRay(bool otherHand)
		{
			return Camera.main.ScreenPointToRay(Input.mousePosition);
		}
	}
}
