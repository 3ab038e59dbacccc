// Stand-in for the game's animated unit renderer (a renderer is not rebuilt): it keeps the current
// animation and raises the animation events set on it at their times after the animation starts,
// to the listeners registered for them. What it would draw, it leaves out.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RALRENOR.Units.Renderers
{
	/// <summary>
	/// Animation time is in seconds, scaled by speed, and never wraps. An event therefore fires
	/// again only after its animation is set again or overridden to an earlier time.
	/// </summary>
	public class StandInUnitRenderer : UnitRenderer
	{
		[Serializable]
		public class AnimEvent
		{
			public int AnimHash;
			public string EventName;
			/// <summary>
			/// Seconds from the animation's start, in the same units as m_time.
			/// </summary>
			public float Time;
		}

		public List<AnimEvent> AnimEvents = new List<AnimEvent>();

		private readonly Dictionary<string, List<IAnimEventListener>> m_listeners = new Dictionary<string, List<IAnimEventListener>>();
		private AnimChangeHandler m_animChanged;
		/// <summary>
		/// Hash of the current animation. It starts at 0 and changes through InternalSetAnim or
		/// InternalOverrideAnim.
		/// </summary>
		private int m_anim;
		private float m_time;
		private float m_speed = 1;
		private bool m_frozen;

		public void Update()
		{
			if (m_frozen)
			{
				return;
			}
			float from = m_time;
			m_time += Time.deltaTime * m_speed;
			// The window includes its start and excludes its end, so an event exactly on a frame
			// boundary fires once. For example, from 0.4 with delta 0.1 and speed 2, time reaches
			// 0.6: events at 0.4 and 0.5 fire now and one at 0.6 fires next frame. ToList fixes
			// the list before any handler runs, so a handler that changes the animation does not
			// change which events fire this frame. With zero or negative speed the window is empty
			// and nothing fires.
			foreach (AnimEvent e in this.AnimEvents.Where(e => e.AnimHash == m_anim && e.Time >= from && e.Time < m_time).ToList())
			{
				ManuallyTriggerAnimationEvent(e.EventName);
			}
		}

		public override int GetCurrentAnim() { return m_anim; }
		public override int GetCurrentStateHash() { return m_anim; }
		public override float GetCurrentAnimationTime() { return m_time; }
		public override float GetAnimationSpeed() { return m_speed; }

		public override float GetDurationOfCurrentAnim()
		{
			// The latest event time of the current animation: events at 0.2 and 0.8 give 0.8. An
			// animation with no events has duration 0.
			return this.AnimEvents.Where(e => e.AnimHash == m_anim).Select(e => e.Time).DefaultIfEmpty(0).Max();
		}

		public override void SetAnim(int animNameHashCode, float speed = 1, bool shouldForce = false)
		{
			// Without force, setting the current hash again does nothing, and even the new speed
			// is dropped.
			if (shouldForce || animNameHashCode != m_anim)
			{
				InternalSetAnim(animNameHashCode, speed, shouldForce);
			}
		}

		public override void InternalSetAnim(int animNameHashCode, float speed, bool shouldForce, float normalizedStartTime = 0)
		{
			int old = m_anim;
			m_anim = animNameHashCode;
			m_speed = speed;
			// The duration is read after m_anim changes, so it is the new animation's. A
			// normalizedStartTime of 0.5 with a duration of 0.8 starts at 0.4.
			m_time = normalizedStartTime * GetDurationOfCurrentAnim();
			// Handlers receive the new hash first and the old hash second.
			m_animChanged?.Invoke(m_anim, old);
		}

		/// <summary>
		/// Takes an absolute start time, not a normalized one. It notifies no change handler and
		/// leaves the frozen state as it is.
		/// </summary>
		public override void InternalOverrideAnim(int animNameHashCode, float animStartTime = 0, float speed = 1)
		{
			m_anim = animNameHashCode;
			m_time = animStartTime;
			m_speed = speed;
		}

		public override void RegisterForAnimationChange(AnimChangeHandler handler) { m_animChanged += handler; }

		public override void AddAnimEventListener(string eventName, IAnimEventListener listener)
		{
			if (!m_listeners.ContainsKey(eventName))
			{
				m_listeners[eventName] = new List<IAnimEventListener>();
			}
			// Adding the same listener twice makes it hear each event twice. Remove takes out one
			// entry at a time.
			m_listeners[eventName].Add(listener);
		}

		public override void RemoveAnimEventListener(string eventName, IAnimEventListener listener)
		{
			if (m_listeners.ContainsKey(eventName))
			{
				m_listeners[eventName].Remove(listener);
			}
		}

		public override void ManuallyTriggerAnimationEvent(string eventName)
		{
			if (m_listeners.ContainsKey(eventName))
			{
				// The copy lets a listener remove itself, or add others, while events are being
				// dispatched. An event name with no listeners does nothing.
				foreach (IAnimEventListener listener in m_listeners[eventName].ToList())
				{
					listener.EventTriggered(eventName);
				}
			}
		}

		public override void SetAnimationSpeed(float speed, bool freeze = false)
		{
			m_speed = speed;
			// Because freeze defaults to false, a plain speed change also unfreezes.
			m_frozen = freeze;
		}

		/// <summary>
		/// Only stops time from advancing; the speed is kept for when the renderer is unfrozen.
		/// </summary>
		public override void Freeze(bool freeze) { m_frozen = freeze; }

		// Clips play at their own speed here.
		public override float GetMovementAnimationOffset(float overrideSpeed = 0) { return 1; }

		/// <summary>
		/// The drawing, health bar, material and effect calls from here down do nothing. The
		/// queries give neutral answers: no renderers, no explosion, scale 1, no Y clip and no
		/// shared material.
		/// </summary>
		public override void HideHealthBar() { }
		public override void ShowHealthBar() { }
		public override void HideVisuals() { }
		public override void HideUnit() { }
		public override void ShowUnit() { }
		public override void SetLevel(int level) { }
		public override void ConfigureForGod(God god) { }
		public override void ClearFlashes() { }
		public override Renderer[] GetRenderersToSwap() { return new Renderer[0]; }
		public override void PreventYClipSet() { }
		public override void CreateYClipMaterialInstance() { }
		public override void SetYClipMaterial(string shaderName) { }
		public override void ClearYClipMaterial() { }
		public override bool UsesYClip() { return false; }
		public override void RevertColor() { }
		public override void PopOut(float time, AnimationCurve curve) { }
		public override string GetExplosionName() { return null; }
		public override float GetExplosionScale() { return 1; }
		public override bool HasExplosionPrefab() { return false; }
		public override void ShowSpawnEffect() { }
		public override void TriggerSmallBloodSplatter(Vector3 fromPos, bool isLaunched, Vector3 oldPos) { }
		public override void TriggerLargeBloodSplatter(Vector3 fromPos, bool isLaunched, Vector3 oldPos) { }
		public override Material GetSharedMaterial() { return null; }
		public override void LockFlashes(bool locked) { }
	}
}
