// Stand-in for the Unity engine (not rebuilt): objects, game objects, components and transforms,
// with the host's part of Instantiate (copies a prefab into the scene and remaps its references).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int s_nextId;
		private readonly int m_id = ++s_nextId;
		private string m_name;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public int GetInstanceID()
		{
			return m_id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a;
			bool bNull = !b;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static void Destroy(Object obj)
		{
			if (!obj)
			{
				return;
			}
			// Inside a frame, as in Unity, the object goes at the end of the frame.
			if (EngineHost.s_inFrame)
			{
				EngineHost.s_pendingDestroy.Add(obj);
				return;
			}
			// Outside a frame this stub destroys at once, unlike Unity, which always delays
			// destruction until after the current Update loop.
			if (obj is GameObject go)
			{
				go.DestroyTree();
			}
			else if (obj is Component c)
			{
				c.gameObject.RemoveComponent(c);
			}
			else
			{
				obj.m_destroyed = true;
			}
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, where the target is kept when a new scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return EngineHost.SceneComponents(false).OfType<T>().FirstOrDefault();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Instantiate(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			if (original is ScriptableObject)
			{
				// The memberwise copy keeps the original's instance ID, unlike Unity, which gives
				// the copy a new one.
				return (T)original.MemberwiseClone();
			}
			GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = source.CloneTree(map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component from && !(from is Transform))
				{
					CopyFields(from, (Component)pair.Value, map);
				}
			}
			copy.transform.SetParent(parent, false);
			EngineHost.Wake(copy);
			return (T)map[original];
		}

		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic && (f.Attributes & FieldAttributes.NotSerialized) == 0) || f.IsDefined(typeof(SerializeField)))
					{
						f.SetValue(to, Remap(f.GetValue(from), map));
					}
				}
			}
			if (from is Behaviour b)
			{
				((Behaviour)to).enabled = b.enabled;
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object copy) ? copy : o;
			}
			if (value is Array array)
			{
				Array result = (Array)array.Clone();
				for (int i = 0; i < result.Length; i++)
				{
					result.SetValue(Remap(array.GetValue(i), map), i);
				}
				return result;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList result = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					result.Add(Remap(item, map));
				}
				return result;
			}
			return value;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	public sealed class GameObject : Object
	{
		private readonly List<Component> m_components = new List<Component>();
		private bool m_activeSelf = true;
		internal bool m_isPrefab;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			EngineHost.s_objects.Add(this);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get { return m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool InScene
		{
			get { return !m_destroyed && (transform.parent == null ? !m_isPrefab : transform.parent.gameObject.InScene); }
		}

		public void SetActive(bool value)
		{
			m_activeSelf = value;
			if (value)
			{
				EngineHost.Wake(this);
			}
		}

		public bool CompareTag(string t)
		{
			return tag == t;
		}

		public T AddComponent<T>() where T : Component
		{
			var component = (T)Activator.CreateInstance(typeof(T), true);
			component.m_gameObject = this;
			m_components.Add(component);
			EngineHost.Wake(this);
			return component;
		}

		internal void RemoveComponent(Component c)
		{
			m_components.Remove(c);
			EngineHost.Destroyed(c);
		}

		internal IEnumerable<Component> Components { get { return m_components; } }

		public T GetComponent<T>()
		{
			return m_components.Where(c => !c.m_destroyed).OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Tree(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();
		}

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				yield break;
			}
			yield return this;
			foreach (Transform child in transform)
			{
				foreach (GameObject go in child.gameObject.Tree(includeInactive))
				{
					yield return go;
				}
			}
		}

		public static GameObject Find(string name)
		{
			return EngineHost.SceneObjects(false).FirstOrDefault(go => go.name == name);
		}

		internal GameObject CloneTree(Dictionary<Object, Object> map)
		{
			var copy = new GameObject(name) { tag = tag, layer = layer, m_activeSelf = m_activeSelf };
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in m_components.Skip(1))
			{
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_gameObject = copy;
				copy.m_components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in transform)
			{
				child.gameObject.CloneTree(map).transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		internal void DestroyTree()
		{
			foreach (Transform child in transform.Cast<Transform>().ToList())
			{
				child.gameObject.DestroyTree();
			}
			foreach (Component c in m_components.ToList())
			{
				EngineHost.Destroyed(c);
			}
			transform.SetParent(null, false);
			m_destroyed = true;
			EngineHost.s_objects.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform { get { return m_gameObject.transform; } }

		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;
	}

	public class Transform : Component, IEnumerable
	{
		private Transform m_parent;
		private readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

		/// <summary>
		/// Only the parent's position is added, and its rotation and scale are ignored, unlike
		/// Unity, where the world position goes through the parent's full transform.
		/// </summary>
		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 world = position;
			if (m_parent != null)
			{
				m_parent.m_children.Remove(this);
			}
			m_parent = newParent;
			if (newParent != null)
			{
				newParent.m_children.Add(this);
			}
			if (worldPositionStays)
			{
				position = world;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return m_children.ToList().GetEnumerator();
		}
	}
}
