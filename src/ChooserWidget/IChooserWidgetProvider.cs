/*
 * Supplies a CardInstanceList. ChooserWidget looks this up as a component on the local player.
 */
namespace RALRENOR
{
	public interface IChooserWidgetProvider
	{
		CardInstanceList GetCardInstanceList();
	}
}
