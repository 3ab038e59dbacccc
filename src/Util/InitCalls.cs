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
