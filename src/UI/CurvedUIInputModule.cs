/*
 * Holds one static, settable choice of input method for the curved UI. It starts as GAZE, the
 * first value.
 */
namespace RALRENOR.UI.CurvedUI
{
	public class CurvedUIInputModule
	{
		public enum CUIControlMethod
		{
			GAZE,
			MOUSE,
			WORLD_MOUSE,
			STEAMVR,
			OCULUSVR
		}

		public static CUIControlMethod ControlMethod { get; set; }
	}
}
