/*
 * Declares two empty components, with no members, in the achievement storage namespace.
 */
using UnityEngine;

namespace RALRENOR.Achievement.StorageImpl
{
	public class SteamStatsAndAchievements : MonoBehaviour
	{
	}

	public class NullStatsAndAchievements : MonoBehaviour
	{
	}
}
