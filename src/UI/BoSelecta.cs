/*
 * A selectable object that grows to 1.2 times its size while hovered and returns to unit scale
 * afterwards. Select and DeSelect only change IsSelected. Nothing here resets m_scaledOut, so
 * ScaleOut's zero scale is final.
 */
using UnityEngine;

namespace RALRENOR.UI
{
	public class BoSelecta : MonoBehaviour
	{
		public GameObject SelectableObject;
		public bool IsSelected { get; private set; }

		// A selecta that ScaleOut hid stays hidden: hover no longer scales it.
		private bool m_scaledOut;

		public void Hover()
		{
			if (this.m_scaledOut)
			{
				return;
			}
			this.transform.localScale = Vector3.one * 1.2f;
		}

		public void UnHover()
		{
			if (this.m_scaledOut)
			{
				return;
			}
			this.transform.localScale = Vector3.one;
		}

		public void Select()
		{
			this.IsSelected = true;
		}

		public void DeSelect()
		{
			this.IsSelected = false;
		}

		public void ScaleOut()
		{
			this.m_scaledOut = true;
			this.transform.localScale = Vector3.zero;
		}
	}
}
