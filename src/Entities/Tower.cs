/*
 * An Entity with no members of its own. Units' default attack goal targets it.
 */
namespace RALRENOR.Entities
{
	public class Tower : Entity
	{
	}
}
