/*
 * Implements IUnitRenderer as a renderer that draws and animates nothing. Commands are ignored,
 * and queries return zero, false, null or -1. Goal code that sets animations or registers
 * listeners runs against it unchanged.
 */
using System;
using RALRENOR.Pathfinding;
using UnityEngine;
using UnityEngine.AI;



namespace RALRENOR.Units.Renderers
{

	public class DummyUnitRenderer : IUnitRenderer
	{
		public int GetCurrentAnim()
		{
			return 0;
		}

		public void SetAnim(int animNameHashCode, float speed = 1,bool shouldForce = false)
		{
		  // ignore request
		}

		/// <summary>
		/// Listeners are not stored, so this renderer never delivers the meleeAttack and
		/// attackFinished events that attack goals subscribe to.
		/// </summary>
		public void AddAnimEventListener(string eventName, IAnimEventListener listener)
		{
		  // ignore request
		}

		public void RemoveAnimEventListener(string eventName, IAnimEventListener listener)
		{
		  // ignore request
		}

		public void HideHealthBar()
		{
		  // ignore request
		}


		public void ShowHealthBar()
		{
		  // ignore request
		}

		public void HideVisuals()
		{
		  // ignore request
		}

		public void HideUnit()
		{
		  // ignore request
		}

		public void ShowUnit()
		{
		  // ignore request
		}

		public void PopOut(float time, AnimationCurve curve)
		{
		  // ignore request
		}

		public void ConfigureForGod(God god)
		{
		  // ignore request
		}

		public void SetLevel(int level)
		{
		  // ignore request
		}

		public void Flash(Color color, float time)
		{
		  // ignore request
		}

		public void ClearFlashes()
		{
		  // ignore request
		}

		public void RevertColor()
		{
		  // ignore request
		}

		public void ManuallyTriggerAnimationEvent(string eventName)
		{
		  // ignore request
		}

		public string GetExplosionName()
		{
            throw new NotImplementedException();
        }

		public float GetExplosionScale()
		{
            throw new NotImplementedException();
        }

		public bool HasExplosionPrefab()
		{
			return false;
		}

		/// <summary>
		/// Returns 0, so callers that pass this value to SetAnimationSpeed, such as the slot move
		/// in BaseUnitGoal._updateSlot, pass 0.
		/// </summary>
		public float GetMovementAnimationOffset(float overrideSpeed = 0)
		{
			return 0;
		}

		public void ShowSpawnEffect()
		{
		  // ignore request
		}

		public void LockFlashes(bool locked)
		{
		  // ignore request
		}

		public float GetAnimationSpeed()
		{
			return 0;
		}

		public void SetAnimationSpeed(float speed, bool freeze = false)
		{
		    // ignore request 
		}

		public void TriggerSmallBloodSplatter(Vector3 fromPos, bool isLaunched, Vector3 oldPos)
		{
		  // ignore request
		}

		public void TriggerLargeBloodSplatter(Vector3 fromPos, bool isLaunched, Vector3 oldPos)
		{
		   // ignore request
		}

		public void Freeze(bool freeze)
		{

		 // ignore request

		}

		/// <summary>
		/// Returns null, as does GetRenderersToSwap, so callers get no material or renderers from
		/// this class.
		/// </summary>
		public Material GetSharedMaterial()
		{
			return null;
		}

		public void InternalSetAnim(int animNameHashCode, float speed, bool shouldForce, float normalizedStartTime = 0)
		{
			// ignore request
		}

		public float GetDurationOfCurrentAnim()
		{
			return 0; // avoid breaking things
		}

		public void SetYClipMaterial(string shaderName)
		{
			// ignore.
		}

		public void ClearYClipMaterial()
		{
			// ignore.
		}

		public bool UsesYClip()
		{
			// Reports no Y-clip support, matching the Y-clip setters that ignore their calls.
			return false;
		}

		public void SetSinkMaterialPosition(float val)
		{
			// ignore
		}

		public Renderer[] GetRenderersToSwap()
		{
			return null;
		}

		public void CreateYClipMaterialInstance()
		{
			// ignore
		}

		public void PreventYClipSet()
		{
			// ignore
		}

		public void InternalOverrideAnim(int animNameHashCode, float animStartTime = 0, float speed = 0)
		{

			// ignore request
		}

		public int GetCurrentStateHash()
		{
			return -1;
		}

		public float GetCurrentAnimationTime()
		{
			return 0;
		}
	}
}
