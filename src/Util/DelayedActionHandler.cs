/*
 * Counts down queued actions by the time passed to UpdateDelayedActions and runs those at or below
 * zero, in the order they were added. Due actions are removed before any of them runs, so an
 * action may queue new ones, which start counting on the next update. A delay of 0 runs on the
 * next update.
 */
using System;
using System.Collections.Generic;

namespace RALRENOR.Util
{
	public class DelayedActionHandler
	{
		private class DelayedAction
		{
			public Action Action;
			public float TimeLeft;
		}

		private readonly List<DelayedAction> m_actions = new List<DelayedAction>();

		public void Add(Action action, float delay)
		{
			this.m_actions.Add(new DelayedAction { Action = action, TimeLeft = delay });
		}

		public void Clear()
		{
			this.m_actions.Clear();
		}

		public void UpdateDelayedActions(float deltaTime)
		{
			foreach (DelayedAction delayed in this.m_actions)
			{
				delayed.TimeLeft -= deltaTime;
			}
			List<DelayedAction> due = this.m_actions.FindAll(a => a.TimeLeft <= 0f);
			this.m_actions.RemoveAll(due.Contains);
			foreach (DelayedAction delayed in due)
			{
				// A Clear called from an action drops the actions still waiting, but the rest of
				// this due batch still runs.
				delayed.Action();
			}
		}
	}
}
