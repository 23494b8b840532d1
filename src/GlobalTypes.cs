/*
 * Declares serializable enums with explicit integer values, and nothing else. Because every member
 * has a fixed number, reordering or inserting members leaves existing values unchanged, which
 * matters for anything stored or compared by number.
 */
using System;

[Serializable]
public enum LastPlayedType
{
	/// <summary>
	/// Zero is the default value of any enum field, so an unset LastPlayedType reads as LPT_ARCADE.
	/// </summary>
	LPT_ARCADE = 0,
	LPT_SURVIVAL = 1,
	LPT_EVENT = 2
}

[Serializable]
public enum GamePadKeyType
{
	Y_TRIANGLE = 0,
	X_SQUARE = 1,
	A_CROSS = 2,
	B_CIRCLE = 3
}

[Serializable]
public enum GuiTutorialState
{
	GTS_START = 0,
	GTS_CLICK_PLANE_UPGRADE = 1,
	GTS_SHOP_POPUP_1 = 2,
	GTS_SHOP_POPUP_2 = 3,
	GTS_SHOP_CLICK_CANON = 4,
	GTS_SHOP_CLICK_WEAPON_UPGRADE = 5,
	GTS_END = 6
}

[Serializable]
public enum FallingPartType
{
	FPT_NORMAL = 0,
	FPT_ROOT = 1,
	FPT_SMALL = 2,
	FPT_CRASH_DETACH = 3,
	FPT_TURRET = 4,
	FPT_WHEEL = 5,
	FPT_EXPLOSION = 6,
	/// <summary>
	/// Equals the number of members before it (0 through 6), so a type added before it must also
	/// raise this value.
	/// </summary>
	FPT_COUNT = 7
}

[Serializable]
public enum FallingBuildingPartType
{
	FBPT_NORMAL = 0,
	FBPT_ROOT = 1,
	FBPT_SMALL = 2,
	FBPT_CRASH_DETACH = 3,
	FBPT_VOLUMETRIC_ROOT = 4
}

[Serializable]
public enum FallingDamageType
{
	FDT_DAMAGE = 0,
	FDT_DESTROY = 1,
	FDT_GROUND_EXPLOSION = 2
}

[Serializable]
public enum MissionId
{
	/// <summary>
	/// NONE is zero and therefore the default for an unset field; the other values are grouped into
	/// numeric bands with gaps, so sequential iteration over the range is not valid.
	/// </summary>
	NONE = 0,
	BERLIN_1 = 1,
	BERLIN_2 = 2,
	BERLIN_3 = 3,
	BERLIN_4 = 4,
	BERLIN_4_UNDERGROUND = 5,
	BERLIN_3_UNDERGROUND = 6,
	NORMANDY_1 = 11,
	NORMANDY_2 = 12,
	NORMANDY_3 = 13,
	ALPS_1 = 21,
	ALPS_2 = 22,
	ALPS_3 = 23,
	JAPAN_1 = 31,
	JAPAN_2 = 32,
	SURVIVAL_JAPAN_1 = 101,
	SURVIVAL_BERLIN_4 = 102,
	CREDITS = 501,
	AA1_GREEN_1 = 1001,
	AA1_GREEN_2 = 1002,
	AA1_SIBERIA_1 = 1003,
	AA1_SIBERIA_2 = 1004,
	AA1_EGYPT_1 = 1005,
	AA1_EGYPT_2 = 1006,
	AA1_SEA_1 = 1007,
	AA1_SEA_2 = 1008,
	AA1_NORMANDY_1 = 1009,
	AA1_NORMANDY_2 = 1010,
	LOADING_TEST_1 = 50001,
	LOADING_TEST_2 = 50002
}

[Serializable]
public enum MusicFadeType
{
	FadeIn = 0,
	FadeOut = 1
}

[Serializable]
public enum MainMenuLoadingType
{
	MMLT_NORMAL = 0,
	MMLT_DONT_DESTROY_LOAD_THEN_TAP = 1,
	MMLT_TAP_THEN_LOAD = 2
}

[Serializable]
public enum LaserArc2MovementType
{
	LINEAR = 0,
	EXP = 1
}

[Serializable]
public enum ObjectActivationFilterAction
{
	Deactivate = 0,
	Activate = 1
}

[Serializable]
public enum EnemyWeaponType
{
	EWT_DEFAULT = 0,
	EWT_CANNON_1_SLOW = 1,
	EWT_CANNON_2_SLOW = 2,
	EWT_CANNON_3_SLOW = 3,
	EWT_CANNON_1_FAST = 4,
	EWT_CANNON_2_FAST = 5,
	EWT_CANNON_3_FAST = 6,
	EWT_SPECIAL_1 = 7,
	EWT_SPECIAL_2 = 8,
	EWT_SPECIAL_3 = 9,
	EWT_SPECIAL_4 = 10,
	EWT_SPECIAL_5 = 11,
	EWT_ROCKET_1 = 12,
	EWT_ROCKET_2 = 13,
	EWT_ROCKET_UNUSED_3 = 14,
	EWT_ROCKET_UNUSED_4 = 15,
	EWT_ROCKET_UNUSED_5 = 16,
	EWT_FOLLOW_1 = 17,
	EWT_FOLLOW_2 = 18,
	EWT_FOLLOW_UNUSED_3 = 19,
	EWT_FOLLOW_UNUSED_4 = 20,
	EWT_FOLLOW_UNUSED_5 = 21,
	EWT_EXPLOSIVE_1 = 22,
	EWT_EXPLOSIVE_2 = 23,
	EWT_EXPLOSIVE_UNUSED_3 = 24,
	EWT_EXPLOSIVE_UNUSED_4 = 25,
	EWT_EXPLOSIVE_UNUSED_5 = 26,
	EWT_UNIQUE_1 = 27,
	EWT_UNIQUE_2 = 28,
	EWT_UNIQUE_3 = 29,
	EWT_UNIQUE_4 = 30,
	EWT_UNIQUE_5 = 31,
	/// <summary>
	/// Equals the 32 members before it (0 through 31), including the unused slots, so arrays sized
	/// by it have one entry per value.
	/// </summary>
	EWT_COUNT = 32
}
