/*
 * Lists four card names as enum values, numbered from zero in order.
 */
namespace RALRENOR
{
	public enum CardName
	{
		Archer,
		Bomber,
		Fortify,
		Wizard
	}
}
