/*
 * A ChooserWidget subclass that adds nothing to its base class.
 */
namespace RALRENOR
{
	public class ChooserWidgetVR : ChooserWidget
	{
	}
}
