/*
 * Enumerations, one per game concept (plane, reward, bonus, bullet, enemy, menu page, special
 * weapon, weapon slot, and so on), each backed by int with every value written out. Several end in
 * a COUNT member equal to the number of members before it, so it can size arrays or bound loops; a
 * few place a NONE or special value far outside that range. All are marked Serializable, so a
 * stored value is its integer, and renumbering a member changes what previously stored data maps
 * to.
 */
using System;

[System.Serializable]
public enum PlayerPlaneType : int
{
		PPT_NONE = 0,
		PPT_CORSAIR = 1,
		PPT_MUSTANG = 2,
		PPT_P38 = 3,
		PPT_P40_TIGER_SHARK = 4,
		PPT_SPITFIRE = 5,
		PPT_YAK = 6,
		PPT_B17 = 7,
		/// <summary>
		/// Counting sentinel rather than a plane; anything looping from 0 up to PPT_COUNT must stop
		/// before it.
		/// </summary>
		PPT_COUNT = 8
}

[System.Serializable]
public enum PurchasableItemId : int
{
		coins_1 = 0,
		coins_2 = 1,
		coins_3 = 2
}

[System.Serializable]
public enum QualityPlatform : int
{
		PC_DEBUG = 0,
		iPhone4 = 1,
		iPad2 = 2,
		iPad3 = 3,
		UNUSED_1 = 4,
		UNUSED_2 = 5,
		iPhone4S = 6,
		UNUSED_3 = 7,
		PC_Mac = 8,
		UNUSED_4 = 9,
		iPad5Air = 10,
		iPhone5S = 11,
		Android_1 = 12,
		Android_2 = 13,
		Android_3 = 14,
		Android_4 = 15,
		Android_5 = 16
}

[System.Serializable]
public enum RedeemCodeResultType : int
{
		RCRT_NONE = 0,
		RCRT_SUCCESS = 1,
		RCRT_FAILED = 2,
		RCRT_CANCELLED = 3,
		RCRT_WAIT = 4
}

[System.Serializable]
public enum RewardType : int
{
		RT_NONE = 0,
		RT_COINS = 1,
		RT_GEMS = 2,
		RT_XP = 3,
		RT_SCORE_MP = 4,
		RT_ENERGY = 5,
		RT_ENERGY_MAX = 6,
		RT_EVENT_POINTS = 7,
		RT_PLANE_REAL_MODEL_1 = 8,
		RT_PLANE_REAL_MODEL_2 = 9,
		RT_PLANE_REAL_MODEL_3 = 10,
		RT_FULL_GAME = 11,
		RT_AMMO_SUPER_CANNON = 12,
		RT_AMMO_TAIL_GUNNER = 13,
		RT_AMMO_SHIELD = 14,
		RT_AMMO_TIMEWARP = 15,
		/// <summary>
		/// RT_PLANE_CORSAIR through RT_PLANE_B17 follow the same order as PPT_CORSAIR through
		/// PPT_B17, each 15 higher: RT_PLANE_YAK is 21 and PPT_YAK is 6.
		/// </summary>
		RT_PLANE_CORSAIR = 16,
		RT_PLANE_MUSTANG = 17,
		RT_PLANE_P38 = 18,
		RT_PLANE_P40_TIGER_SHARK = 19,
		RT_PLANE_SPITFIRE = 20,
		RT_PLANE_YAK = 21,
		RT_PLANE_B17 = 22,
		RT_DOUBLE_COINS = 23,
		RT_NO_ADS = 24,
		RT_COUNT = 25
}

[System.Serializable]
public enum RotationAxis : int
{
		Front = 0,
		Right = 1,
		Up = 2
}

[System.Serializable]
public enum ScaleMaterialUVType : int
{
		SM_None = 0,
		SM_U = 1,
		SM_V = 2
}

[System.Serializable]
public enum ShootDirectionType : int
{
		WEAPON_DEFINED = 0,
		SHOOT_TO_PLAYER = 1,
		CANNON = 2,
		SHOOT_TO_CAMERA = 3
}



[System.Serializable]
public enum TailGunnerAction : int
{
		TG_START = 0,
		TG_STOP = 1
}

[System.Serializable]
public enum TextID : int
{
		TEXT_NONE = 0,
		TEXT_CHECKPOINT = 1,
		TEXT_TUTORIAL_DROP_BOMB = 2,
		TEXT_TUTORIAL_DESTROY_BRIDGES = 3,
		TEXT_TAP_TO_START = 4,
		TEXT_TUTORIAL_FINGER_MOVE = 5,
		TEXT_TUTORIAL_SUPER_CANON = 6,
		TEXT_TUTORIAL_TAIL_GUNNER = 7,
		TEXT_TUTORIAL_GAME_OVER = 8,
		TEXT_COUNT = 9
}

[System.Serializable]
public enum TriggerMessage : int
{
		TM_OnTriggerEnterMy = 0,
		TM_OnDestroyMy = 1,
		TM_OnPathDestroy = 2,
		TM_OnSpawn = 3,
		TM_OnEnable = 4,
		/// <summary>
		/// The value 5 stays taken by this member, so OnRunTrigger and every later member keep
		/// their numbers.
		/// </summary>
		TM_OnWillRender_REMOVED = 5,
		TM_OnRunTrigger = 6,
		TM_OnSpawnedDestroyed = 7,
		TM_OnTriggerEnter = 8,
		TM_OnTriggerExit = 9,
		TM_OnTriggerStay = 10,
		TM_OnDamage = 11
}

[System.Serializable]
public enum TutorialActionType : int
{
		TA_NONE = 0,
		TA_FINGER_MOVE = 1,
		TA_DROP_BOMB = 2,
		TA_SUPER_CANON = 3,
		TA_TAIL_GUNNER = 4,
		TA_AMMO_FULL = 5,
		TA_GAME_OVER = 6,
		TA_ACTIVATE_OBJECT = 7,
		TA_INIT_TUTORIAL = 8,
		TA_ACTIVATE_FULL_GAME = 9
}

[System.Serializable]
public enum eAchievementCalcType : int
{
		AC_NORMAL = 0,
		AC_PERCENTAGE = 1,
		AC_LEVEL_COMPLETED = 2,
		AC_MAX = 3,
		AC_COUNT = 4
}

[System.Serializable]
public enum eAchievementType : int
{
		AT_SCORE_MP_GOAL = 0,
		AT_MISSION = 1,
		AT_GLOBAL = 2,
		AT_EVENT = 3
}

[System.Serializable]
public enum eActiveEnemyType : int
{
		AET_PLAYER = 0,
		AET_ENEMY_AIR = 1,
		AET_ENEMY_GROUND = 2,
		AET_ENEMY_OTHER = 3,
		AET_ENEMY_ALL = 4,
		AET_PLAYER_AIR = 5,
		AET_PLAYER_GROUND = 6,
		AET_PLAYER_ALL = 7,
		AET_ALL = 8,
		AET_COUNT = 9
}

[System.Serializable]
public enum eAnimEndState : int
{
		AES_DEFAULT = 0,
		AES_STAY = 1,
		AES_HIDE = 2
}

[System.Serializable]
public enum eAppearEffect : int
{
		AE_NONE = 0,
		AE_ALPHA_FADE = 1
}

[System.Serializable]
public enum eBonusType : int
{
		BONUS_NONE = 0,
		BONUS_RANDOM = 1,
		BONUS_HEALTH = 2,
		BONUS_LIFE = 3,
		BONUS_COIN = 4,
		BONUS_WEAPON = 5,
		BONUS_BOMB = 6,
		/// <summary>
		/// Each BONUS_GROUND_COIN_n member below is 9 higher than BONUS_COIN_n: BONUS_COIN_50 is 8
		/// and BONUS_GROUND_COIN_50 is 17.
		/// </summary>
		BONUS_COIN_10 = 7,
		BONUS_COIN_50 = 8,
		BONUS_COIN_100 = 9,
		BONUS_COIN_200 = 10,
		BONUS_POINTS = 11,
		BONUS_SW_ROCKETS = 12,
		BONUS_SW_SHIELD = 13,
		BONUS_SW_TIMEWARP = 14,
		BONUS_SW_LIGHTING = 15,
		BONUS_GROUND_COIN_10 = 16,
		BONUS_GROUND_COIN_50 = 17,
		BONUS_GROUND_COIN_100 = 18,
		BONUS_GROUND_COIN_200 = 19,
		BONUS_BOSS_5 = 20,
		BONUS_BOSS_10 = 21,
		BONUS_GEM = 22,
		BONUS_COIN_5_HALF = 23,
		BONUS_COIN_25_HALF = 24,
		BONUS_COIN_50_HALF = 25,
		BONUS_COIN_100_HALF = 26,
		/// <summary>
		/// BONUS_COUNT (27) follows BONUS_COIN_100_HALF (26), so the members before it run 0 to 26
		/// with no gaps.
		/// </summary>
		BONUS_COUNT = 27
}

[System.Serializable]
public enum eBulletType : int
{
		BULLET_NONE = 0,
		BULLET_9MM = 1,
		BULLET_18MM = 2,
		BULLET_ROCKET = 3,
		BULLET_FOLLOW = 4,
		BULLET_FLAK = 5,
		BULLET_TANK = 6,
		BULLET_RED = 7,
		BULLET_ROCKET_FOLLOW = 8,
		BULLET_BLUE = 9,
		BULLET_YELLOW_2_SMALL = 10,
		BULLET_YELLOW_2_BIG = 11,
		BULLET_RED_2_SMALL = 12,
		BULLET_RED_2_BIG = 13,
		BULLET_BLUE_2_SMALL = 14,
		BULLET_BLUE_2_BIG = 15,
		BULLET_GREEN_2_SMALL = 16,
		BULLET_GREEN_2_BIG = 17,
		BULLET_ROCKET_FOLLOW_DELAY = 18,
		BULLET_ROCKET_2 = 19,
		BULLET_ROCKET_2_FOLLOW = 20,
		BULLET_ROCKET_2_FOLLOW_DELAY = 21,
		BULLET_ROCKET_BALLISTIC = 22,
		BULLET_ROCKET_3 = 23,
		BULLET_ROCKET_3_FOLLOW = 24,
		BULLET_ROCKET_3_FOLLOW_DELAY = 25,
		BULLET_ROCKET_3_EXPLOSIVE = 26,
		/// <summary>
		/// BULLET_COUNT is 27 and the members before it, BULLET_NONE included, cover 0 to 26.
		/// </summary>
		BULLET_COUNT = 27
}

[System.Serializable]
public enum eButtonLayout : int
{
		BL_MID = 0,
		BL_LEFT_UP = 1,
		BL_LEFT_DOWN = 2,
		BL_RIGHT_UP = 3,
		BL_RIGHT_DOWN = 4,
		BL_LANDSCAPE = 5
}

[System.Serializable]
public enum eCameraScreenType : int
{
		CST_Portrait = 0,
		CST_WideMobile = 1,
		CST_WideMac = 2
}

[System.Serializable]
public enum eControllsType : int
{
		CTRL_TOUCH = 0,
		CTRL_TILT = 1,
		CTRL_RELATIVE = 2,
		CTRL_JOYPAD = 3,
		CTRL_KEYBOARD_OR_JOYSTICK = 4,
		CTRL_MOUSE = 5
}

[System.Serializable]
public enum eCrashAnimType : int
{
		CAT_LEFT = 0,
		CAT_RIGHT = 1,
		CAT_U_TURN = 2
}

[System.Serializable]
public enum eDecalType : int
{
		DECAL_NORMAL = 0,
		DECAL_ROOF = 1,
		DECAL_CORNER = 2
}

[System.Serializable]
public enum eDifficulty : int
{
		EASY = 0,
		MEDIUM = 1,
		HARD = 2
}

[System.Serializable]
public enum eDogFightType : int
{
		DFT_NONE = 0,
		DFT_AIRPLANE = 1,
		DFT_KAMIKADZE = 2,
		DFT_HINDENBURG = 3,
		DFT_TAILGUNNER = 4
}

[System.Serializable]
public enum eDogMoveType : int
{
		DOG_MOVE_NORMAL = 0,
		DOG_MOVE_AVOID = 1,
		DOG_MOVE_LOOPBACK = 2,
		DOG_MOVE_FORWARD = 3,
		DOG_MOVE_LEAVING = 4
}

[System.Serializable]
public enum eEndPointsMode : int
{
		AUTO = 0,
		AUTOCLOSED = 1,
		EXPLICIT = 2
}

[System.Serializable]
public enum eEnemyType : int
{
		NONE = 0,
		HOUSE = 1,
		FACTORY = 2,
		BRIDGE = 3,
		CRANE = 4,
		LAMP = 5,
		STATUE = 6,
		CRATE = 7,
		TRAFO = 8,
		BEACON = 9,
		CONTAINER = 10,
		TENT = 11,
		TREE = 12,
		BUNKER = 13,
		HANGAR = 14,
		RADAR = 15,
		TURRET = 16,
		SEA_MINE = 17,
		V3_ROCKET = 18,
		PARACHUTE_BOMB = 19,
		GROUND_CISTERN = 20,
		AIRPLANE = 21,
		BOMBER = 22,
		AIRSHIP = 23,
		UFO = 24,
		VEHICLE = 25,
		CISTERN_CAR = 26,
		TANK = 27,
		TRAIN = 28,
		BOAT = 29,
		SHIP_BIG = 30,
		MINIBOSS = 31,
		BOSS = 32,
		BOSS_ITEM_1 = 33,
		BOSS_ITEM_2 = 34,
		BOSS_ITEM_3 = 35,
		BOSS_ITEM_4 = 36,
		BOSS_ITEM_5 = 37,
		FORMATION = 38,
		MISSION_ITEM_1 = 39,
		MISSION_ITEM_2 = 40,
		MISSION_ITEM_3 = 41,
		MISSION_ITEM_4 = 42,
		MISSION_ITEM_5 = 43,
		STARS = 44,
		SCORE = 45,
		DISTANCE = 46,
		MISSION_GOAL = 47,
		CHALLENGE_PLAYED = 48,
		CHALLENGE_SEND = 49,
		MISSION_AIRPLANE_1 = 50,
		HEALTH = 51,
		FACEBOOK_FRIEND_INVITED = 52,
		PLAYER_HIT = 53,
		COINS = 54,
		/// <summary>
		/// STORED_COUNT (60) is bigger than the number of members before it, because 55 to 59 are
		/// unused; a table of STORED_COUNT entries has five slots that no member here maps to.
		/// </summary>
		STORED_COUNT = 60,
		GROUND_ENEMY = 61,
		AIR_ENEMY = 62,
		ENEMY = 63,
		/// <summary>
		/// COUNT is 64 and counts every slot up to ENEMY (63), including STORED_COUNT and the
		/// unused 55 to 59.
		/// </summary>
		COUNT = 64
}

[System.Serializable]
public enum eExplosionSetType : int
{
		EXPLOSION_SET_NONE = 0,
		EXPLOSION_SET_PLANE = 1,
		EXPLOSION_SET_TANK = 2,
		EXPLOSION_SET_FACTORY = 3,
		EXPLOSION_SET_FREEZER = 4,
		EXPLOSION_SET_COUNT = 5
}

[System.Serializable]
public enum eFallFrequencyType : int
{
		FFT_AUTO = 0,
		FFT_NEVER = 1,
		FFT_ALWAYS = 2
}

[System.Serializable]
public enum eGameMode : int
{
		GM_ARCADE = 0,
		GM_SURVIVE = 1,
		/// <summary>
		/// GM_COUNT (2) counts the modes GM_ARCADE and GM_SURVIVE.
		/// </summary>
		GM_COUNT = 2
}

[System.Serializable]
public enum eGameplayType : int
{
		GT_AIRPLANE = 0,
		GT_TAIL_GUNNER = 1,
		GT_VEHICLE = 2
}

[System.Serializable]
public enum eGuiMenuPageType : int
{
		GMP_NONE = 0,
		GMP_MAIN_MENU = 1,
		GMP_ARCADE_MAP = 2,
		GMP_SURVIVAL_MAP = 3,
		GMP_PLANE_SELECTION = 4,
		GMP_SHOP_WEAPONS = 5,
		GMP_SHOP_COINS = 6,
		GMP_FRIENDS = 7,
		GMP_ARCADE_OBJECTIVES = 8,
		GMP_EVENTS = 9,
		GMP_PILOT_STATS = 10,
		GMP_SETTINGS = 11,
		GMP_ARCADE_VICTORY = 12,
		GMP_GAME_OVER = 13,
		GMP_SURVIVAL_OBJECTIVES = 14,
		GMP_SURVIVAL_VICTORY = 15,
		GMP_EVENT_VICTORY = 16,
		GMP_CREDITS = 17,
		GMP_EVENT_DETAILS = 18,
		GMP_EVENT_LEADERBOARD = 19,
		GMP_SHOP_GEMS = 20,
		GMP_SHOP_ENERGY = 21,
		GMP_SHOP_EVENT_POINTS = 22,
		GMP_SHOP_EVENT_PLAYER_CONTACT = 23,
		GMP_SHOP_EVENT_CONTACT_APPROVED = 24,
		GMP_SHOP_DAILY_REWARD = 25,
		GMP_SHOP_NOT_ENOUGH_GEMS = 26,
		GMP_SHOP_NOT_ENOUGH_COINS = 27,
		GMP_ABOUT = 28,
		GMP_SHOP_EVENT_GIFT = 29,
		GMP_EXIT_GAME = 30,
		GMP_SHOP_EVENT_POINTS_NOT_ENOUGH_POINTS = 31,
		GMP_CHAT_LIST = 32,
		GMP_CHAT_PAGE = 33,
		GMP_CHALLENGES = 34,
		GMP_ACHIEVEMENTS = 35,
		GMP_DEBUG = 36,
		GMP_RANK_LEVEL_UP = 37,
		GMP_RECENTLY_FINISHED_CHALLENGES = 38,
		GMP_CHALLENGE_FRIENDS = 39,
		GMP_LEVEL_LOCKED = 40,
		GMP_EVENT_REWARD = 41,
		GMP_RATE_GAME = 42,
		GMP_GAME_PASSED_CONGRATS = 43,
		GMP_BUTTONS_LAYOUT = 44,
		GMP_CALIBRATE_TILT = 45,
		/// <summary>
		/// 100 to 105 lie outside the page numbers above, so code can tell these values apart from
		/// real pages by number.
		/// </summary>
		GMP_SPECIAL_NEXT = 100,
		GMP_SPECIAL_BACK = 101,
		GMP_SPECIAL_LOAD_MISSION = 102,
		GMP_SPECIAL_BUY_ITEM = 103,
		GMP_SPECIAL_PLAY_EVENT = 104,
		GMP_SPECIAL_REDEEM_CODE = 105
}

[System.Serializable]
public enum eLightmapType : int
{
		LT_STANDART_UNITY = 0,
		LT_COMBINED_UNITY = 1,
		LT_DUAL_DEBUG_UNITY = 2,
		LT_3DS_MAX = 3
}

[System.Serializable]
public enum eMenuType : int
{
		MENU_MAINMENU = 0,
		MENU_CONTINUE = 1,
		MENU_MISSION_SELECT = 2,
		MENU_SCORE = 3,
		MENU_ACHIEVEMENTS = 4,
		MENU_SETTINGS = 5,
		MENU_ENTER_SCORE = 6,
		MENU_SHOP = 7,
		MENU_HELP = 8,
		MENU_FULL_VERSION_INFO = 9,
		MENU_TUTORIAL = 10,
		MENU_DEBUG = 11
}

[System.Serializable]
public enum eOrientationMode : int
{
		NODE = 0,
		TANGENT = 1
}

[System.Serializable]
public enum ePauseMenuType : int
{
		PAUSE_MENU_MAIN = 0,
		PAUSE_MENU_SETTINGS = 1,
		PAUSE_MENU_CONFIRM_EXIT = 2,
		PAUSE_MENU_DEBUG_QUALITY = 3
}

[System.Serializable]
public enum eQuality : int
{
		QUALITY_LOW = 0,
		QUALITY_NORMAL = 1
}

[System.Serializable]
public enum eSettingsMenuType : int
{
		SMT_MAIN = 0,
		SMT_CALIBRATION = 1,
		SMT_BUTTON_LAYOUT = 2,
		SMT_QUALITY = 3
}

[System.Serializable]
public enum eShopMenu : int
{
		SM_MAIN = 0,
		SM_WEAPON_SELECT = 1
}

[System.Serializable]
public enum eSpecialWeaponType : int
{
		SW_TIMEWARP = 0,
		SW_ROCKETS_CORSAIR = 1,
		SW_LIGHTING = 2,
		SW_SHIELD = 3,
		SW_FLAMETHROWER = 4,
		SW_SPHERE = 5,
		SW_TRAIL = 6,
		SW_CANNON_CORSAIR = 7,
		SW_DISCHARGE = 8,
		SW_LASER_ARC = 9,
		SW_RTYPE = 10,
		SW_DODONPACI = 11,
		SW_SPREAD = 12,
		SW_FREEZER = 13,
		SW_CHAIN_SYM = 14,
		SW_LASER = 15,
		SW_LIFE = 16,
		SW_ROCKETS_2 = 17,
		SW_MINES = 18,
		SW_HEALTH = 19,
		SW_BOMB = 20,
		SW_LASER_MULTI = 21,
		SW_TURRET_CORSAIR = 22,
		SW_ROCKETS_PASIVE = 23,
		SW_TAIL_GUNNER = 24,
		/// <summary>
		/// SW_Wingman_CORSAIR through SW_Wingman_B17 (25 to 31) follow the same order as
		/// PPT_CORSAIR through PPT_B17, each 24 higher: SW_Wingman_P38 is 27 and PPT_P38 is 3.
		/// </summary>
		SW_Wingman_CORSAIR = 25,
		SW_Wingman_MUSTANG = 26,
		SW_Wingman_P38 = 27,
		SW_Wingman_P40_TIGER_SHARK = 28,
		SW_Wingman_SPITFIRE = 29,
		SW_Wingman_YAK = 30,
		SW_Wingman_B17 = 31,
		SW_CHAIN_TAIL = 32,
		SW_Wingman_CORSAIR_CHAIN_SYM = 33,
		SW_Wingman_CORSAIR_CHAIN_TAIL = 34,
		SW_Wingman_SPITFIRE_CHAIN_SYM = 35,
		SW_Wingman_SPITFIRE_CHAIN_TAIL = 36,
		SW_CANNON_SPITFIRE = 37,
		SW_ROCKETS_SPITFIRE = 38,
		SW_SUPER_CANNON = 39,
		SW_BOMB_P38 = 40,
		SW_BOMB_SPITFIRE = 41,
		SW_BOMB_YAK = 42,
		SW_BOMB_P40 = 43,
		SW_CANNON_P38 = 44,
		SW_CANNON_P40_TIGER_SHARK = 45,
		SW_CANNON_YAK = 46,
		SW_TURRET_YAK = 47,
		SW_ROCKETS_P40 = 48,
		SW_BOMB_ONLY = 49,
		SW_MAIN_CANNON = 50,
		SW_ALT_CORSAIR = 51,
		SW_ALT_SPITFIRE = 52,
		SW_ALT_P38 = 53,
		SW_ALT_YAK = 54,
		SW_ALT_P40 = 55,
		SW_SHIELD_YAK = 56,
		/// <summary>
		/// Counting sentinel: it follows SW_SHIELD_YAK (56), so it equals the number of weapon
		/// types from 0 upward.
		/// </summary>
		SW_COUNT = 57,
		/// <summary>
		/// 666 lies outside 0 to SW_COUNT, so this value can't collide with a weapon type, and any
		/// range check against SW_COUNT rejects it.
		/// </summary>
		SW_NONE = 666
}

[System.Serializable]
public enum eSplineState : int
{
		RESET = 0,
		ONCE = 1,
		LOOP = 2,
		STOPPED = 3
}

[System.Serializable]
public enum eStatsEnemyType : int
{
		SET_AIR = 0,
		SET_GROUND = 1,
		SET_OTHER = 2
}

[System.Serializable]
public enum eTextAlign : int
{
		TA_LEFT = 0,
		TA_CENTER = 1,
		TA_RIGHT = 2
}

[System.Serializable]
public enum eWeaponSetType : int
{
		/// <summary>
		/// WST_COUNT here is 3 and counts the weapon set types. eWeaponSlotType also has a
		/// WST_COUNT (9) and a WST_ prefix; the names don't clash because each belongs to its own
		/// enum, but the values differ.
		/// </summary>
		WST_DEFAULT = 0,
		WST_BIG_PLANE = 1,
		WST_TANK = 2,
		WST_COUNT = 3
}

[System.Serializable]
public enum eWeaponSlotInput : int
{
		/// <summary>
		/// WSI_NONE is 666, far above WSI_SHIELD (3); there is no COUNT member, so a table sized to
		/// the slots needs 4 entries and is not indexed with WSI_NONE.
		/// </summary>
		WSI_TIMEWARP = 0,
		WSI_ROCKET = 1,
		WSI_WEAPON_1_2 = 2,
		WSI_SHIELD = 3,
		WSI_NONE = 666
}

[System.Serializable]
public enum eWeaponSlotType : int
{
		WST_ACTIVE = 0,
		WST_PASIVE = 1,
		WST_MAIN = 2,
		WST_HEALTH = 3,
		WST_BOMB = 4,
		WST_SIDE_PLANES = 5,
		WST_UNUSED_1 = 6,
		WST_LIFE = 7,
		WST_UNUSED_2 = 8,
		WST_COUNT = 9
}

[System.Serializable]
public enum eWrapMode : int
{
		ONCE = 0,
		LOOP = 1
}
