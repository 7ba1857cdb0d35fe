// The bar shows the value / 5 and the title moves on only at 1, so COMPLETED is 5.
public enum LoadingProgress {
	NONE = 0,
	LOAD_GAMEDATA = 1,
	LOAD_PLAYERDATA = 2,
	LOAD_ACHIEVEMENT = 3,
	COMPLETED = 5
}

public enum CustomLevel {
	SPLASH = 0,
	MAIN = 1,
	DRIVE = 2
}

public enum GameMode {
	DAILY = 0,
	HUNT = 1,
	EXTREME = 2,
	PANIC = 3
}

public enum PopupType {
	MESSAGE,
	MESSAGE_CONFIRM
}

public enum Locale {
	EN = 0,
	KR = 1,
	JP = 2,
	ID = 3
}

// 74 flags, each name a flag sprite name; 0 = no flag chosen.
public enum LocaleKey {
	none = 0,
	ar_AE, ar_EG, ar_SA, bg_BG, cs_CZ, da_DK, de_AT, de_CH, de_DE, el_GR,
	en_AU, en_CA, en_GB, en_IE, en_IN, en_NZ, en_PH, en_SG, en_US, en_ZA,
	es_AR, es_CL, es_CO, es_ES, es_MX, es_PE, es_VE, et_EE, fi_FI, fr_BE,
	fr_CA, fr_FR, he_IL, hr_HR, hu_HU, id_ID, is_IS, it_IT, ja_JP, ko_KR,
	lt_LT, lv_LV, ms_MY, mt_MT, nb_NO, nl_BE, nl_NL, pl_PL, pt_BR, pt_PT,
	ro_RO, ru_RU, sk_SK, sl_SI, sr_RS, sv_SE, th_TH, tr_TR, uk_UA, vi_VN,
	zh_CN, zh_HK, zh_TW, es_UY, es_EC, ar_MA, fa_IR, kk_KZ, bn_BD, ur_PK,
	sw_KE, ne_NP, my_MM
}

public enum CarSaleType {
	NONE,
	SALE_A,
	SALE_B
}

// The values equal ChallengeData.type in Data/challenge_data.
public enum ChallengeType {
	ZOMBIE = 0,
	OBSTACLE = 1,
	COMBO = 2,
	UPGRADE_CAR = 3,
	BUY_COIN = 4,
	HAS_COIN = 5
}

public enum ControlType {
	TILTING = 0,
	PAD_LEFT = 1,
	PAD_RIGHT = 2
}

// Daily boards are distance boards, so they read metres.
public enum RankingType {
	DISTANCE = 0,
	ZOMBIE_KILL = 1,
	DAILY = DISTANCE
}

// The names are save-data keys.
public enum UpgradeCarType {
	HP,
	ACCEL,
	BOOSTER,
	SPEED,
	STEERING
}

// The names are save-data keys and the carItemList types.
public enum CarItemType {
	LIGHT,
	BUMPER,
	WIPER
}

public enum ShopItemType {
	COIN = 0,
	KEY = 1,
	CAR_ITEM = 2
}

public enum MainPage {
	CityShop = 0,
	Garrage = 1
}

public enum MainActiveMenu {
	Ranking,
	Challenge,
	Shop
}

public enum JobType {
	MECHANIC = 1,
	SHOOTER = 2,
	CRAZY = 3
}

public enum DeviceQuality {
	Low,
	Middle,
	High
}

public enum PublishStore {
	GooglePlay
}

public enum BoosterState {
	NONE,
	SHORT,
	LONG
}

public enum ShakeCamType {
	NONE,
	VERTICAL,
	HORIZON,
	BOTH
}

public enum ObstacleType {
	NONE,
	HANDLE_FREEZING,
	VIEW_CHANGING,
	WINDOW_FULL_BREAK,
	WIPER_FREEZING
}

public enum DamageType {
	NUM,
	MAX_PERCENT,
	CURRENT_PERCENT
}

public enum RoadItemType {
	HP,
	BOOSTER,
	TIME,
	COIN
}

public enum ZombieMovingDirection {
	FRONT,
	SIDE
}

public enum FriendBuff {
	NONE = 0,
	MECHANIC = 1,
	SHOOTER = 2,
	CRAZY = 3
}

public enum CarWindowState {
	NORMAL = 0,
	CRACK_1 = 1,
	CRACK_2 = 2,
	CRACK_3 = 3,
	BROKEN = 4
}

public enum ResultChar {
	NONE
}

public delegate void MessageConfirmCallback();

public delegate void NetResponseCallback(bool success, string data);
