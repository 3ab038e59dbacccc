/*
 * Small extension helpers for game objects, strings, localized text and transforms.
 */
using I2.Loc;
using TMPro;
using UnityEngine;

namespace RALRENOR.Util.Extensions
{
	public static class Extensions
	{
		/// <summary>
		/// The object's component of type T, added first when it has none.
		/// </summary>
		public static T EnsureComponent<T>(this GameObject gameObject) where T : Component
		{
			T component = gameObject.GetComponent<T>();
			// Uses Unity's object truth test, so a destroyed component counts as missing and a new
			// one is added.
			return component ? component : gameObject.AddComponent<T>();
		}

		public static bool IsNullOrEmpty(this string s)
		{
			return string.IsNullOrEmpty(s);
		}

		public static void SetLocTerm(this TMP_Text text, string term)
		{
			// The term is looked up through I2 Localization.
			text.text = LocalizationManager.GetTranslation(term);
		}

		public static void UpdateLayerRecursively(this GameObject gameObject, int layer)
		{
			gameObject.layer = layer;
			// Enumerating a transform yields all its children, inactive ones included, so the
			// whole hierarchy gets the layer.
			foreach (Transform child in gameObject.transform)
			{
				child.gameObject.UpdateLayerRecursively(layer);
			}
		}

		public static void SetIdentityLocal(this Transform transform)
		{
			// Puts the transform exactly on its parent's origin, with the parent's rotation and
			// scale.
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}
	}
}
