using UnityEngine;

namespace RALRENOR.Units
{
	/// <summary>
	/// A movement formation: its children stand at the members' places; the agent types are the
	/// navigation agents its path is planned for.
	/// </summary>
	public class Formation : MonoBehaviour
	{
		public int PrefferedAgentType;
		public int FallbackAgentType;
	}
}
