using RALRENOR.UI;
using TMPro;

namespace RALRENOR
{
	public class MaskBoSelecta : BoSelecta
	{
		public int Index = -1;
		public bool IsLocked;
		public TMP_Text UnlockLevelText;

		public void SetLock(int level, bool prize)
		{
			this.IsLocked = true;
			// A prize mask unlocks by ownership, so it shows no level.
			this.UnlockLevelText.text = prize ? "" : level.ToString();
		}
	}
}
