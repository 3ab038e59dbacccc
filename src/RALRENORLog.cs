using System.Diagnostics;

namespace RALRENOR
{
	public static class RALRENORLog
	{
		public static void Critical(string message)
		{
			UnityEngine.Debug.LogError(message);
		}
	}

	/// <summary>
	/// The name of the method that reads __FUNCTION_.@_.
	/// </summary>
	public static class __FUNCTION_
	{
		public static string @_
		{
			get { return new StackFrame(1).GetMethod().Name; }
		}
	}
}
