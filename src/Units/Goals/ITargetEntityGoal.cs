using RALRENOR.Entities;

namespace RALRENOR.Units.Goals
{
	/// <summary>
	/// A goal that attacks one entity at a time.
	/// </summary>
	public interface ITargetEntityGoal
	{
		Entity Target { get; }
	}
}
