/// <summary>
/// Enumerations for amount kinds, building tabs, conquest tiers, enemy mixes, panels and soldier
/// kinds.
/// </summary>
public enum AmountType
{
	Population,
	Building,
	Conquest,
}

public enum BuildingTabType
{
	House,
	Warehouse,
	Specialist,
	Conquest,
	Wonder,
}

public enum ConquestType
{
	/// <summary>
	/// Numbering starts at 1, so Empire is 12.
	/// </summary>
	Thorp = 1,
	Hamlet,
	Village,
	SmallTown,
	LargeTown,
	SmallCity,
	LargeCity,
	Metropolis,
	SmallNation,
	Nation,
	LargeNation,
	Empire,
}

public enum EnemyCombination
{
	Melee = 1,
	Range = 2,
	Fly = 3,
	/// <summary>
	/// Values continue from Fly: MeleeAndRange 4, MeleeAndFly 5, RangeAndFly 6, All 7; these are
	/// not bit flags, since Melee | Range equals Fly.
	/// </summary>
	MeleeAndRange,
	MeleeAndFly,
	RangeAndFly,
	All,
}

public enum PanelType
{
	Production,
	Population,
	Building,
	Upgrade,
	Deity,
	Conquest,
	Trade,
	Help,
	Clans,
	Achievements,
	Rank,
}

public enum SoldierType
{
	Melee,
	Range,
	Fly,
	Angle,
}
