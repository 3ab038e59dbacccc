/*
 * The renderer calls a unit makes: animations chosen by name hash, listeners for named animation
 * events, and animation speed.
 */
namespace RALRENOR.Units.Renderers
{
	/// <summary>
	/// What a unit asks of its renderer.
	/// </summary>
	public interface IUnitRenderer
	{
		/// <summary>
		/// In StandInUnitRenderer, shouldForce restarts an animation that is already current.
		/// Without it, setting the same hash does nothing.
		/// </summary>
		void SetAnim(int animNameHashCode, float speed = 1, bool shouldForce = false);
		void AddAnimEventListener(string eventName, IAnimEventListener listener);
		void RemoveAnimEventListener(string eventName, IAnimEventListener listener);
		float GetMovementAnimationOffset(float overrideSpeed = 0);
		void SetAnimationSpeed(float speed, bool freeze = false);
	}

	public interface IAnimEventListener
	{
		void EventTriggered(string eventName);
	}
}
