using Newtonsoft.Json;

namespace RALRENOR.Util
{
	public static class JsonUtil
	{
		/// <summary>
		/// Fills the given object from the JSON text; members the text doesn't name keep their values.
		/// </summary>
		public static void Deserialize<T>(string json, ref T obj)
		{
			JsonConvert.PopulateObject(json, obj);
		}
	}
}
