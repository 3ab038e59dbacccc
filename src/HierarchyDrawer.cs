/*
 * Draws an in-game foldout tree of every loaded scene and its GameObjects with IMGUI, keeping each
 * node's open state between frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace RALRENOR
{
	public class HierarchyDrawer : MonoBehaviour
	{
		public float Spacing = 5f;

		public void OnGUI()
		{
			for (int i = 0; i < SceneManager.sceneCount; i++)
			{
				Scene scene = SceneManager.GetSceneAt(i);
				// A scene's roots are drawn only while its toggle is on, and each child only while
				// its parent is open.
				if (this._drawToggle(scene, scene.name, 0))
				{
					foreach (GameObject go in scene.GetRootGameObjects())
					{
						this._drawGameObject(go, 1);
					}
				}
			}
		}

		private void _drawGameObject(GameObject go, int depth)
		{
			if (this._drawToggle(go, go.name, depth))
			{
				foreach (Transform transform in go.transform)
				{
					this._drawGameObject(transform.gameObject, depth + 1);
				}
			}
		}

		private bool _drawToggle(object key, string label, int depth)
		{
			// Keys are Scene values or GameObjects, and new entries start closed. Entries are
			// never removed. At depth 2 a node named "Cube" is labelled "--Cube".
			if (!this.m_foldouts.ContainsKey(key))
			{
				this.m_foldouts[key] = false;
			}
			return this.m_foldouts[key] = GUILayout.Toggle(this.m_foldouts[key], new string('-', depth) + label, new GUILayoutOption[0]);
		}

		private Dictionary<object, bool> m_foldouts = new Dictionary<object, bool>();
	}
}
