// Stand-in for the Unity engine (not rebuilt): physics over box colliders, cameras, input, time,
// random numbers, logging, application, resources, GUI (recorded, a toggle can be clicked by its
// label), gizmos (no-ops), assets, the animator and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
	}

	/// <summary>An axis-aligned box: center and size around the transform's position, scaled by its local scale.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		/// <summary>
		/// Tests only BoxColliders, as boxes aligned to the world axes that ignore rotation and
		/// parent scale. A ray starting inside a box hits it at distance 0 with a zero normal.
		/// Unity tests every collider type, honours rotation and does not hit a collider the ray
		/// starts inside.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			float best = maxDistance;
			foreach (BoxCollider box in EngineHost.SceneComponents(false).OfType<BoxCollider>())
			{
				if ((layerMask & (1 << box.gameObject.layer)) == 0)
				{
					continue;
				}
				Vector3 s = box.transform.localScale;
				Vector3 half = new Vector3(box.size.x * s.x, box.size.y * s.y, box.size.z * s.z) * 0.5f;
				Vector3 c = box.transform.position + box.center;
				float near = 0f;
				float far = best;
				Vector3 normal = Vector3.zero;
				bool hit = true;
				for (int axis = 0; axis < 3 && hit; axis++)
				{
					float o = Axis(ray.origin, axis), d = Axis(ray.direction, axis);
					float lo = Axis(c, axis) - Axis(half, axis), hi = Axis(c, axis) + Axis(half, axis);
					if (Math.Abs(d) < 1E-09f)
					{
						hit = o >= lo && o <= hi;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					if (t1 > t2)
					{
						(t1, t2) = (t2, t1);
					}
					if (t1 > near)
					{
						near = t1;
						normal = Vector3.zero;
						normal = axis == 0 ? new Vector3(-Math.Sign(d), 0f, 0f) : axis == 1 ? new Vector3(0f, -Math.Sign(d), 0f) : new Vector3(0f, 0f, -Math.Sign(d));
					}
					far = Math.Min(far, t2);
					hit = near <= far;
				}
				if (hit && near < best)
				{
					best = near;
					hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * near, normal = normal, distance = near };
				}
			}
			return hitInfo.collider != null;
		}

		private static float Axis(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The first active, enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return EngineHost.SceneComponents(false).OfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		public bool CompareTag(string t)
		{
			return gameObject.CompareTag(t);
		}

		/// <summary>Origin: the camera's position plus (x, y, 0); direction: +z.</summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			// Unity projects the point through the camera's rotation and field of view. Here
			// screen units are world units and the ray always points along +z.
			return new Ray(transform.position + new Vector3(pos.x, pos.y, 0f), Vector3.forward);
		}
	}

	/// <summary>Mouse position and button 0, set by the host.</summary>
	public static class Input
	{
		private static bool s_heldLastFrame;
		private static bool s_heldThisFrame;

		public static Vector3 mousePosition { get; set; }

		public static bool MouseButtonHeld { get; set; }

		internal static void NextFrame()
		{
			s_heldLastFrame = s_heldThisFrame;
			s_heldThisFrame = MouseButtonHeld;
		}

		public static bool GetMouseButton(int button)
		{
			// Only button 0 exists here; any other button reads as never held, unlike Unity.
			return button == 0 && s_heldThisFrame;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_heldThisFrame && !s_heldLastFrame;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && !s_heldThisFrame && s_heldLastFrame;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, so every run draws the same numbers unless InitState is called. Unity
		/// starts from a varying seed.
		/// </summary>
		private static System.Random s_random = new System.Random(0);

		public static void InitState(int seed)
		{
			s_random = new System.Random(seed);
		}

		public static float value { get { return (float)s_random.NextDouble(); } }

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : s_random.Next(min, max);
		}
	}

	/// <summary>Writes to standard output.</summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
		}
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>
		/// Fixed here, whereas Unity takes the version from the project's player settings.
		/// </summary>
		public static string version = "0.0.0";
	}

	public static class Resources
	{
		/// <summary>Every live object of the type, inactive and prefab ones included.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			// Only components are collected, so asking for GameObject gives an empty array here.
			// Unity returns game objects as well.
			return EngineHost.s_objects.SelectMany(go => go.Components).OfType<T>().ToArray();
		}
	}

	public static class GUI
	{
		/// <summary>What the GUI calls drew this frame.</summary>
		public static readonly List<string> Drawn = new List<string>();

		public static void Label(Rect position, string text)
		{
			Drawn.Add(string.Format("label ({0}, {1}): {2}", position.x, position.y, text));
		}
	}

	public class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		internal static readonly HashSet<string> s_clicks = new HashSet<string>();

		/// <summary>The host clicks the toggle with this label on the next frame's GUI pass.</summary>
		public static void Click(string label)
		{
			s_clicks.Add(label);
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			bool result = s_clicks.Contains(text) ? !value : value;
			GUI.Drawn.Add(string.Format("toggle [{0}] {1}", result ? "x" : " ", text));
			return result;
		}
	}

	/// <summary>Editor drawing: no-ops.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public class Texture2D : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
	}

	public class Renderer : Component
	{
	}

	public class Animator : Behaviour
	{
		/// <summary>The triggers set, in order.</summary>
		public readonly List<string> Triggers = new List<string>();

		public void SetTrigger(string name)
		{
			Triggers.Add(name);
		}
	}

	public class AnimationCurve
	{
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
	public class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus
	{
		PathComplete,
		PathPartial,
		PathInvalid
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
		public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
	}

	public struct NavMeshQueryFilter
	{
		public int agentTypeID { get; set; }
		public int areaMask { get; set; }
	}

	public static class NavMesh
	{
		/// <summary>Set by the host: points an agent type's paths pass through (an obstacle it must go round).</summary>
		public static readonly Dictionary<int, Vector3[]> AgentTypePoints = new Dictionary<int, Vector3[]>();

		/// <summary>From source through the agent type's points, if any, to target; else a straight path.</summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, NavMeshQueryFilter filter, NavMeshPath path)
		{
			// Always succeeds with a complete path and ignores the area mask. Unity returns false,
			// with a partial or invalid status, when the mesh allows no path.
			path.corners = new[] { sourcePosition }.Concat(AgentTypePoints.GetValueOrDefault(filter.agentTypeID, new Vector3[0])).Append(targetPosition).ToArray();
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }
	}

	public class StandaloneInputModule : Behaviour
	{
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The one scene: the root objects the host built.</summary>
	public struct Scene
	{
		public string name { get { return "Main"; } }

		public GameObject[] GetRootGameObjects()
		{
			return EngineHost.Roots().ToArray();
		}
	}

	public static class SceneManager
	{
		public static int sceneCount { get { return 1; } }

		public static Scene GetSceneAt(int index)
		{
			return default(Scene);
		}
	}
}
