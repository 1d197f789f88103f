/*
 * Declares game-wide enums and a family of generic callback delegates, with no executable code.
 * Each enum member has an explicit number, so a stored or compared integer stays bound to the same
 * member only while these numbers stay unchanged. Several enums put None at 0, which is the value
 * an unset field holds. Where an enum has no zero-valued None, the default is whichever member is
 * numbered 0.
 */
using System;

public enum JobItem
{
	None = 0,
	Hammer = 1,
	Axe = 2,
	Pickaxe = 3,
	Bow = 4,
	Quiver = 5,
	Arrow = 6,
	Rifle = 7,
	RifleBack = 8,
	Shovel = 9,
	CornBasket = 10,
	Scythe = 11,
	Colt = 12,
	Hatchet = 13,
	EmptyBucket = 14,
	WaterBucket = 15,
	CornBucket = 16,
	BakerShovel = 17,
	FishingPole = 18,
	Pliers = 19,
	SledgeHammer = 20,
	Molotov = 21,
	ThrowBarrel = 22,
	Torch = 23
}

public enum JobType
{
	None = 0,
	Laborer = 1,
	Builder = 2,
	Lumberjack = 3,
	Carpenter = 4,
	Stonemason = 5,
	Hunter = 6,
	Barkeeper = 7,
	Waitress = 8,
	Vendor = 9,
	Woodcutter = 10,
	Priest = 11,
	Undertaker = 12,
	Farmer = 13,
	Lawman = 14,
	Baker = 15,
	Butcher = 16,
	Miller = 17,
	Hotelier = 18,
	Doctor = 19,
	Fisher = 20,
	Tailor = 21,
	Weaver = 22,
	Brewer = 23,
	Miner = 24,
	Melter = 25,
	Toolsmith = 26,
	Bandit = 27,
	Gunslinger = 28,
	Gunsmith = 29,
	Goldsmith = 30,
	Soldier = 31,
	Forester = 32
}

/// <summary>
/// none is 3, so a default-initialised value is toAdd rather than none.
/// </summary>
public enum MB2_LODOperation
{
	toAdd = 0,
	update = 1,
	delete = 2,
	none = 3
}

public enum MapType
{
	None = 0,
	Transports = 1,
	Overview = 2
}

public enum MineType
{
	None = 0,
	Stone = 1,
	Coal = 2,
	Iron = 3,
	Gold = 4,
	Copper = 5
}

public enum OccupiedType
{
	BuildUp = 0,
	Chilling = 1,
	Horse = 2,
	Sleep = 3,
	Cart = 4,
	Gathering = 5,
	Wait = 6
}

public enum PartyAttitude
{
	Neutral = 0,
	Bad = 1,
	Good = 2
}

public enum PlayerAction
{
	None = 0,
	Move = 1,
	CutLog = 2,
	GatherLog = 3,
	GatherMeat = 4,
	Attack = 5,
	ExtinguishFire = 6,
	Repair = 7,
	Arrest = 8,
	PickStone = 9,
	GatherFish = 10,
	MountHorse = 11,
	UnmountHorse = 12,
	Grab = 13,
	EnterBuilding = 14
}

public enum PopulationType
{
	Pioneer = 0,
	Settler = 1,
	Merchant = 2
}

public enum RTPColorChannels
{
	R = 0,
	G = 1,
	B = 2,
	A = 3
}

public enum RTPFogType
{
	Exponential = 0,
	Exp2 = 1,
	Linear = 2,
	None = 3
}

public enum RTPLodLevel
{
	POM_SoftShadows = 0,
	POM_HardShadows = 1,
	POM_NoShadows = 2,
	PM = 3,
	SIMPLE = 4
}

public enum ReliefTerrainControlTexturesItems
{
	Compose = 0,
	Acquire = 1,
	Controlmaps = 2
}

public enum ReliefTerrainDerivedTexturesItems
{
	Atlasing = 0,
	Heightmaps = 1,
	Bumpmaps = 2,
	Globalnormal = 3
}

public enum ReliefTerrainMenuItems
{
	Details = 0,
	Control = 1,
	CombinedTextures = 2,
	GeneralSettings = 3
}

public enum ReliefTerrainSettingsItems
{
	MainSettings = 0,
	UVblend = 1,
	GlobalColor = 2,
	GlobalNormal = 3,
	Superdetail = 4,
	POMSettings = 5,
	VerticalTex = 6,
	Snow = 7,
	Water = 8,
	Glitter = 9
}

public enum ResourcePickerType
{
	Storage = 0,
	Sell = 1,
	Buy = 2,
	Transport = 3
}

public enum SeasonEvent
{
	None = 0,
	Halloween = 1
}

public enum SlotPositionStackType
{
	WorkStack = 0,
	StorageStack = 1
}

/// <summary>
/// Members are single bits, so ForStorage | ForCrafting = 12 and its ToString gives "ForStorage,
/// ForCrafting". There is no zero member, so an empty set prints as 0.
/// </summary>
[Flags]
public enum SlotType
{
	ForBuildUp = 1,
	ForConsumption = 2,
	ForStorage = 4,
	ForCrafting = 8
}

public enum SteamAchievement
{
	ACH_NONE = 0,
	ACH_HOWDY = 1,
	ACH_CITIES_3 = 2,
	ACH_BUILDINGS_50 = 3,
	ACH_RESOURCES_1000 = 4,
	ACH_RESIDENT_DIED_1 = 5,
	ACH_RESIDENT_DIED_100 = 6,
	ACH_RESIDENT_DIED_250 = 7,
	ACH_ANIMALS_SKINED_50 = 8,
	ACH_ANIMALS_SKINED_150 = 9,
	ACH_TREES_CUT_50 = 10,
	ACH_TREES_CUT_250 = 11,
	ACH_YEARS_GONE_1 = 12,
	ACH_YEARS_GONE_10 = 13
}

/// <summary>
/// Has no None member, so the default value is stat_cities_built.
/// </summary>
public enum SteamStat
{
	stat_cities_built = 0,
	stat_buildings_built = 1,
	stat_residents_died = 2,
	stat_money_earned = 3,
	stat_guns_produced = 4,
	stat_resources_produced = 5,
	stat_years_gone = 6,
	stat_trees_cut = 7,
	stat_animals_skined = 8
}

/// <summary>
/// Shares names with RTPLodLevel but not their numbers: PM is 1 here and 3 there, and SIMPLE is 2
/// here and 4 there.
/// </summary>
public enum TerrainShaderLod
{
	POM = 0,
	PM = 1,
	SIMPLE = 2
}

public enum TextureAtlas
{
	SD = 0,
	HD = 1,
	SHD = 2
}

public enum TickPriority
{
	None = 0,
	Low = 1,
	High = 2,
	OnceThenNone = 3,
	OnceThenLow = 4,
	/// <summary>
	/// Each OnceThen member is 3 above the plain level it names; for example, OnceThenHigh is 5
	/// against High's 2.
	/// </summary>
	OnceThenHigh = 5
}

public enum TransportCancelType
{
	RemoveAfterCancel = 0,
	MergeAfterCancel = 1,
	RestoreAfterCancel = 2,
	RestoreBothAfterCancel = 3
}

public enum TransportMode
{
	Laborer = 0,
	HouseOwner = 1,
	ForConsumption = 2
}

public enum TutorialPage
{
	CameraMovement = 0,
	CharacterMovement = 1,
	Settler = 2,
	Buildings = 3,
	TransportWagon = 4
}

public enum UnitStatus
{
	Idle = 0,
	/// <summary>
	/// No member has the value 1, so casting 1 yields an unnamed value.
	/// </summary>
	Moving = 2
}

public enum WagonType
{
	/// <summary>
	/// None is 2, so the default value is Wood.
	/// </summary>
	Wood = 0,
	Closed = 1,
	None = 2
}

public delegate void vp_GlobalCallback();

/// <summary>
/// The return type R is the last type parameter, after the argument types. Each arity reuses the
/// same name as a generic overload.
/// </summary>
public delegate R vp_GlobalCallbackReturn<R>();

public delegate R vp_GlobalCallbackReturn<T, R>(T arg1);

public delegate R vp_GlobalCallbackReturn<T, U, R>(T arg1, U arg2);

public delegate R vp_GlobalCallbackReturn<T, U, V, R>(T arg1, U arg2, V arg3);

public delegate void vp_GlobalCallback<T>(T arg1);

public delegate void vp_GlobalCallback<T, U>(T arg1, U arg2);

public delegate void vp_GlobalCallback<T, U, V>(T arg1, U arg2, V arg3);

public enum vp_GlobalEventMode
{
	DONT_REQUIRE_LISTENER = 0,
	REQUIRE_LISTENER = 1
}

public enum vp_TargetEventOptions
{
	/// <summary>
	/// Powers of two, so options combine with bitwise OR, for example RequireReceiver |
	/// IncludeInactive = 6. There is no Flags attribute and no zero member.
	/// </summary>
	DontRequireReceiver = 1,
	RequireReceiver = 2,
	IncludeInactive = 4
}
