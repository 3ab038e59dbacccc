using System;

namespace RALRENOR
{
	/// <summary>
	/// Category bits (Unit, Tower, Any) and, inside TypeMask, the bits of the specific type.
	/// </summary>
	[Flags]
	public enum EntityType
	{
		None = 0,
		Unit = 1,
		Tower = 2,
		Any = Unit | Tower,
		Grunt = 1 << 8,
		Archer = 1 << 9,
		Bomber = 1 << 10,
		Wizard = 1 << 11,
		Behemoth = 1 << 12,
		FortifyAttacker = 1 << 13,
		TypeMask = 0xFF00
	}
}
