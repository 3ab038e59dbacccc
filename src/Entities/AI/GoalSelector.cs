/*
 * Each Update first ends the current goal once it can no longer be used. Then, if there is no
 * current goal or it allows interruption, the selector starts the first goal in array order that
 * can begin, and the current goal updates. Every goal begins with the same shared context.
 */
namespace RALRENOR.Entities.AI
{
	/// <summary>
	/// Runs one goal at a time out of its goals, which are in priority order.
	/// </summary>
	public class GoalSelector
	{
		public readonly Goal[] Goals;

		private GoalContext m_context = new GoalContext();

		public Goal CurrentGoal { get; private set; }

		public GoalSelector(params Goal[] goals)
		{
			this.Goals = goals;
		}

		public void Update(float delta)
		{
			if (this.CurrentGoal != null && !this.CurrentGoal.CanStillBeUsed())
			{
				this.CurrentGoal.End();
				this.CurrentGoal = null;
			}
			if (this.CurrentGoal == null || this.CurrentGoal.CanInterrupt())
			{
				foreach (Goal goal in this.Goals)
				{
					if (goal == this.CurrentGoal)
					{
						// The scan stops at the current goal, so only goals ahead of it in the
						// array can replace it. With no current goal, every goal is checked.
						break;
					}
					if (goal.CanBegin())
					{
						// The old goal ends before the new goal begins.
						this.CurrentGoal?.End();
						this.CurrentGoal = goal;
						goal.Begin(ref m_context);
						break;
					}
				}
			}
			this.CurrentGoal?.Update(delta);
		}

		public void OnEntityDestroyed(Entity destroyedEntity)
		{
			foreach (Goal goal in this.Goals)
			{
				goal.OnEntityDestroyed(destroyedEntity);
			}
		}
	}
}
