/*
 * Splits cards into units and spells, which ChooserWidget shows as primary and secondary cards.
 */
namespace RALRENOR.Rules
{
	public enum CardType
	{
		Unit,
		Spell
	}
}
