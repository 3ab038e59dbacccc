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
			return component ? component : gameObject.AddComponent<T>();
		}

		public static bool IsNullOrEmpty(this string s)
		{
			return string.IsNullOrEmpty(s);
		}
	}
}
