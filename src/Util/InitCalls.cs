// The init calls of parts of the larger game that are not in this project (combinations, unit group
// slots, net sync data and net pools). Nothing here reads what they would set up, so they stay empty.
namespace RALRENOR.Util
{
	public static class CombinationGetter
	{
		public static void Init()
		{
		}
	}

	public static class UnitGroupSlotAssigner
	{
		public static void Init()
		{
		}
	}
}

namespace RALRENOR.OptNet
{
	public static class NetSyncData
	{
		public static void Init()
		{
		}
	}

	public static class NetData
	{
		public static void CreatePools()
		{
		}
	}
}
