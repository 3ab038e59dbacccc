/*
 * Declares the abstract MonoBehaviour base for unit renderers. It implements IUnitRenderer
 * entirely with abstract members, so each concrete renderer is a Unity component that supplies its
 * own animation, visibility, flashing, Y-clip material and effect behaviour. It also declares
 * RegisterForAnimationChange with the AnimChangeHandler callback.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using RALRENOR.Pathfinding;

namespace RALRENOR.Units.Renderers
{
    public abstract class UnitRenderer : MonoBehaviour, IUnitRenderer
    {
        public abstract int GetCurrentAnim();
        public abstract int GetCurrentStateHash();
        /// <summary>
        /// Default parameter values on these abstract signatures apply only to calls made through a
        /// UnitRenderer reference. Calls through IUnitRenderer use the interface's own defaults.
        /// </summary>
        public abstract void SetAnim(int animNameHashCode, float speed = 1, bool shouldForce = false);
        public abstract void AddAnimEventListener(string eventName, IAnimEventListener listener);
        public abstract void RemoveAnimEventListener(string eventName, IAnimEventListener listener);
        public abstract void HideHealthBar();
        public abstract void ShowHealthBar();
        public abstract void HideVisuals();

        public abstract void HideUnit(); // hide the unit entirely - no visuals of any kind, no shadow, nothing.
        public abstract void ShowUnit(); // show the unit entirely

        public abstract void SetLevel(int level); //used to tell the body what player level it's at, so that it can show the right level denominator
        public abstract void ConfigureForGod(God god);
        public abstract void ManuallyTriggerAnimationEvent(string eventName);
        public abstract void ClearFlashes();
        public abstract Renderer[] GetRenderersToSwap();

        public abstract void PreventYClipSet();
        public abstract void CreateYClipMaterialInstance();
        public abstract void SetYClipMaterial(string shaderName);
        public abstract void ClearYClipMaterial();
        public abstract bool UsesYClip();
        public abstract void RevertColor();
        public abstract void PopOut(float time, AnimationCurve curve);
        public abstract string GetExplosionName(); //LEGACY
        public abstract float GetMovementAnimationOffset(float overrideSpeed = 0);
        public abstract float GetExplosionScale(); //LEGACY
        public abstract bool HasExplosionPrefab(); //LEGACY
        public abstract void SetAnimationSpeed(float speed, bool freeze = false);
        public abstract float GetAnimationSpeed();

        /// <summary>
        /// The handler receives the new animation hash first and the previous one second.
        /// </summary>
        public delegate void AnimChangeHandler(int newAnimHash, int oldAnimHash);

        public abstract void RegisterForAnimationChange(AnimChangeHandler handler);
        public abstract void ShowSpawnEffect();
        public abstract void Freeze(bool freeze);
        public abstract void TriggerSmallBloodSplatter(Vector3 fromPos, bool isLaunched, Vector3 oldPos);
        public abstract void TriggerLargeBloodSplatter(Vector3 fromPos, bool isLaunched, Vector3 oldPos);
        public abstract Material GetSharedMaterial();
        public abstract void LockFlashes(bool locked);
        public abstract void InternalSetAnim(int animNameHashCode, float speed, bool shouldForce, float normalizedStartTime = 0);
        /// <summary>
        /// Speed defaults to 1 here, while DummyUnitRenderer's version defaults it to 0. Which
        /// default applies depends on the reference type used in the call.
        /// </summary>
        public abstract void InternalOverrideAnim(int animNameHashCode, float animStartTime = 0, float speed = 1);
        public abstract float GetDurationOfCurrentAnim();
        public abstract float GetCurrentAnimationTime();
    }
}
