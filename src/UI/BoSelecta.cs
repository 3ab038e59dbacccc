using UnityEngine;

namespace RALRENOR.UI
{
	public class BoSelecta : MonoBehaviour
	{
		public GameObject SelectableObject;
		public bool IsSelected { get; private set; }

		public void Hover()
		{
			this.transform.localScale = Vector3.one * 1.2f;
		}

		public void UnHover()
		{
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
			this.transform.localScale = Vector3.zero;
		}
	}
}
