namespace RALRENOR.Entities.AI
{
	/// <summary>
	/// One thing an entity can do; its GoalSelector begins, updates and ends it.
	/// </summary>
	public abstract class Goal
	{
		public Entity Owner { get; private set; }

		protected Goal(Entity owner)
		{
			this.Owner = owner;
		}

		public abstract bool CanBegin();
		public abstract bool CanStillBeUsed();
		public abstract bool CanInterrupt();
		public abstract void Begin(ref GoalContext context);
		public abstract void Update(float delta);
		public abstract void End();
		public abstract Entity GetEngagedEntity();

		public virtual void OnEntityDestroyed(Entity destroyedEntity)
		{
		}

		public virtual string OnDrawGizmosSelected()
		{
			return "";
		}
	}

	/// <summary>
	/// Shared by the goals of one selector, so what a goal leaves in End reaches the next one.
	/// </summary>
	public class GoalContext
	{
		public bool WasAttacking;
		public float TimeRemainingBeforeAttack;
	}
}
