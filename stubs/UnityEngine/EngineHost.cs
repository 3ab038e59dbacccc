// Stand-in for the Unity engine (not rebuilt): the host's part. The host builds a scene in code,
// calls Load as Unity does when a scene has loaded (Awake for each active component), then runs
// frames: Time, then Start, Update and OnGUI on active, enabled behaviours; what is destroyed
// during a frame goes at its end. A component added after Load wakes at once. An exception from a
// callback is logged and the frame goes on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<Object> s_pendingDestroy = new List<Object>();
		internal static bool s_inFrame;
		private static bool s_loaded;

		/// <summary>A GameObject in no scene: no callbacks, not found; Instantiate copies it into the scene.</summary>
		public static GameObject Prefab(string name)
		{
			return new GameObject(name) { m_isPrefab = true };
		}

		public static void Load()
		{
			s_loaded = true;
			foreach (GameObject root in Roots())
			{
				Wake(root);
			}
		}

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			Input.NextFrame();
			s_inFrame = true;
			List<MonoBehaviour> live = Live();
			foreach (MonoBehaviour b in live.Where(b => !b.m_started))
			{
				b.m_started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in live)
			{
				Call(b, "Update");
			}
			GUI.Drawn.Clear();
			foreach (MonoBehaviour b in Live())
			{
				Call(b, "OnGUI");
			}
			GUILayout.s_clicks.Clear();
			s_inFrame = false;
			foreach (Object obj in s_pendingDestroy.ToList())
			{
				Object.Destroy(obj);
			}
			s_pendingDestroy.Clear();
		}

		/// <summary>Clears the scene and the engine's state (tests).</summary>
		public static void Clear()
		{
			foreach (GameObject go in s_objects.ToList())
			{
				go.DestroyTree();
			}
			s_loaded = false;
			Time.time = 0f;
			Time.frameCount = 0;
			Input.mousePosition = Vector3.zero;
			Input.MouseButtonHeld = false;
			Input.NextFrame();
			AI.NavMesh.AgentTypePoints.Clear();
		}

		internal static IEnumerable<GameObject> Roots()
		{
			return s_objects.Where(go => go.transform.parent == null && go.InScene).ToList();
		}

		internal static IEnumerable<GameObject> SceneObjects(bool includeInactive)
		{
			return Roots().SelectMany(go => go.Tree(includeInactive));
		}

		internal static IEnumerable<Component> SceneComponents(bool includeInactive)
		{
			return SceneObjects(includeInactive).SelectMany(go => go.Components);
		}

		private static List<MonoBehaviour> Live()
		{
			return SceneComponents(false).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
		}

		internal static void Wake(GameObject go)
		{
			if (!s_loaded || !go.InScene)
			{
				return;
			}
			foreach (MonoBehaviour b in go.Tree(false).SelectMany(o => o.Components).OfType<MonoBehaviour>().ToList())
			{
				if (!b.m_awoken)
				{
					b.m_awoken = true;
					Call(b, "Awake");
				}
			}
		}

		internal static void Destroyed(Component c)
		{
			if (c.m_destroyed)
			{
				return;
			}
			c.m_destroyed = true;
			if (c is MonoBehaviour b && b.m_awoken)
			{
				Call(b, "OnDestroy");
			}
		}

		private static void Call(MonoBehaviour b, string callback)
		{
			if (callback != "OnDestroy" && (!b || ((!b.enabled || !b.gameObject.activeInHierarchy) && callback != "Awake")))
			{
				return;
			}
			for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(callback, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					try
					{
						m.Invoke(b, null);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException);
					}
					return;
				}
			}
		}
	}
}
