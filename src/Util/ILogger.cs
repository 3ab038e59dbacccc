/*
 * An interface with no members, in the utility namespace.
 */
namespace RALRENOR.Util
{
	public interface ILogger
	{
	}
}
