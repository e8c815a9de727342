/*
 * Gathers the game's build identity, destination, purchase and tracking options, server endpoints,
 * cooldowns, limits and screen dimensions in one static class, along with the enums these values
 * use. The const fields are copied into calling code when it compiles, so changing one needs a
 * rebuild of its users. The static TimeSpan and int fields are set when the class is first used
 * and can be reassigned at runtime. UNICLOUD_TRACK is the only value read from the environment.
 */
using System;

using Soomla.Profile;

public static class Settings
{
	public const int VERSION_MAJOR = 1;
	public const int VERSION_MINOR = 0;
	public const int VERSION_PATCH = 1;
	public const int VERSION       = 10001;

	public const int BUILD                   = 22;
	public const GameDests GAME_DESTINATION  = GameDests.Taiwan;
	public const PurchaseSource PURCHASE_SOURCE              = PurchaseSource.IAP;
	public const string PURCHASE_URL                         = "";
	public const string DOWNLOAD_GAME_URL                    = "https://play.google.com/store/apps/details?id=com.selmezastudio.britetrotw";
	public const string GAME_KEY                             = "YOUR_GAME_KEY";
	public const string APPSFLYER_IOS_ID = "YOUR_APPSFLYER_IOS_ID";
	public const bool APPSFLYER_DEBUG = false;
    public const ServerWorkingType DEFAULT_SERVER_TYPE       = ServerWorkingType.EntityServer;

	public const bool DEBUG_VERSION   = false;
	public const bool RUN_CHOOSE_BINDING = true;
	public const bool VERSION_CB      = false;
	public const bool SKIP_DIRECTOR   = false;
	public const bool USE_CRYPO       = true;
    public const bool CHEAT_ENABLE    = false;

    public const string IP = "203.0.113.10";

	public const string IP2 = "203.0.113.10";
	public const int PORT = 8888;

	public const int PORT2            = 8888; 
	public const string TIMEZONE_STRING   = "(UTC+8)";
	public static TimeSpan TIMEZONE_OFFSET = new TimeSpan(8, 0, 0);
	public static TimeSpan ENERGY_REGEN_TIME = new TimeSpan(0, 5, 0);
	/// <summary>
	/// With three arguments TimeSpan takes hours, minutes and seconds, so this is 3 hours 58
	/// minutes 47 seconds.
	/// </summary>
	public static TimeSpan FRIEND_BONUS_COOLDOWN = new TimeSpan(3, 58, 47);
	public static TimeSpan FRIEND_REQUEST_COOLDOWN = new TimeSpan(0, 0, 30);
	public static TimeSpan STRANGER_REQUEST_COOLDOWN = new TimeSpan(0, 5, 17);
	public static TimeSpan MAIL_REQUEST_COOLDOWN = new TimeSpan(0, 3, 0);
	public static TimeSpan DEFENSE_RECORD_COOLDOWN = new TimeSpan(0, 0, 30);
	public static TimeSpan RANKING_COOLDOWN = new TimeSpan(0, 3, 0);
	public static TimeSpan EXCHANGE_COOLDOWN = new TimeSpan(0, 0, 10);
	public static TimeSpan REINFORCE_COOLDOWN = new TimeSpan(0, 0, 30);
	public static TimeSpan CHAT_SEND_COOLDOWN = new TimeSpan(0, 0, 10);
	public static TimeSpan CHAT_RECEIVE_COOLDOWN = new TimeSpan(0, 0, 10);
	public static int CHAT_MAX_LENGTH = 50;
	public static int CHAT_MAX_COUNT_KEEP = 20;
	public static TimeSpan MERCHANTDATA_REQUEST_COOLDOWN = new TimeSpan(1, 0, 0);
	public static TimeSpan GOODSDATA_FROM_SERVER_COOLDOWN = new TimeSpan(0, 0, 30);
	public static TimeSpan BONUSDATA_WHEEL_COOLDOWN = new TimeSpan(11, 30, 0);
	public static int MAIL_MAX_TITLE = 30;
	public static int MAIL_MAX_INFO = 150;
	public static TimeSpan STAGE_RANDOM_GROUP_SWITCH = new TimeSpan(2, 0, 0);
	public static TimeSpan STAGE_RANDOM_GROUP_SWITCH_TOLERANCE = new TimeSpan(0, 10, 0);

	public static DayOfWeek SEASON_REFRESH_DAY = DayOfWeek.Wednesday;
	public static TimeSpan SEASON_WARNING_TIME = new TimeSpan(1, 15, 0);
	public static TimeSpan SEASON_BUFFER_TIME = new TimeSpan(1, 0, 0);

	public static TimeSpan REQUEST_RIVAL_PERIOD = new TimeSpan(0, 5, 0);
	/// <summary>
	/// The four-argument form starts with days, so this is 90 days. Below, SELLING_COOLDOWN_RARE is
	/// 8 hours and SELLING_COOLDOWN_MIRACLE is 1 day 12 hours.
	/// </summary>
	public static TimeSpan MAIL_DEFAULT_KEEP_TIME = new TimeSpan(90, 0, 0, 0);
	public static TimeSpan SELLING_COOLDOWN_COMMON = new TimeSpan(0, 10, 0);
	public static TimeSpan SELLING_COOLDOWN_RARE = new TimeSpan(0, 8, 0, 0);
	public static TimeSpan SELLING_COOLDOWN_MIRACLE = new TimeSpan(1, 12, 0, 0);
	public static TimeSpan SELLING_COOLDOWN_LEGENDARY = new TimeSpan(5, 0, 0, 0);

	public const string ASSET_BUNDLE_WWW = "http://203.0.113.10:8086/LeagueOfMagic";
	public const string ASSET_BUNDLE_DIR = "/dl/tw/android";
	public const string VIDEO_DIR = "/video/tw";
	public const int INVITE_REWARD_STONE = 5;
	public const int INVITE_LIMIT_AMOUNT = 30;
	public const short INVITE_FRIEND_LIMIT = 25;

	/// <summary>
	/// Read once during type initialization. Only the exact lowercase string "true" turns tracking
	/// on, and an unset variable gives false. Changing the variable later has no effect in a
	/// running process.
	/// </summary>
	public static readonly bool UNICLOUD_TRACK = Environment.GetEnvironmentVariable("LOM_UNICLOUD_TRACK") == "true";

	public const float DEFAULT_LIFE_COST = 50f;

	public const uint CARD_NUM = 5u;
	public const int DEFENSELIST_LIMIT = 20;
	public const int RANKING_ALLOW_FIGHT = 10;
	public static TimeSpan MAIL_EXPIRING_DAYS = new TimeSpan(14, 0, 0, 0);

	public const float SCENE_HEIGHT = 20f;
	public const float SCENE_WIDTH = 35.555557f;
	public const float DEFAULT_PIXEL_TO_UNIT = 75f;
	public const float EPSILON = 0.001f;

	public const float TARGET_DEVICE_WIDTH = 1334f;
	public const float TARGET_DEVICE_HEIGHT = 750f;
	/// <summary>
	/// Equals TARGET_DEVICE_HEIGHT divided by TARGET_DEVICE_WIDTH (750 / 1334), written out as a
	/// literal, so it must be changed together with them.
	/// </summary>
	public const float TARGET_ASPECT_RATIO = 0.5622189f;

	[Flags]
	public enum GameDests
	{
		Inner    = 1 << 0,
		Business = 1 << 1,
		Taiwan   = 1 << 2,
		ShinMa   = 1 << 3,

		/// <summary>
		/// Default sets the low 16 bits, so it includes the four destinations above. TGS2016 is bit
		/// 16 and lies outside Default, while All sets every bit except the sign bit and includes
		/// both.
		/// </summary>
		Default = 0xFFFF,
		TGS2016 = 65536,
		All     = int.MaxValue,
	}

	[Flags]
	public enum ServerFeatures
	{
		RedeemCode = 1 << 0,
	}

	public const int TALENT_ROW = 9;

	public const int LEVEL_LIMIT_CHAT = 5;
	public const int LEVEL_LIMIT_JEWELRY = 20;
	public const int LEVEL_LIMIT_REINFORCE = 25;
	public const int LEVEL_LIMIT_EXCHANGE = 30;

	public enum PurchaseSource
	{
		None,
		PRITADEX,
		IAP,
		MYCARD
	}

	public enum Channel
	{
		None,
		GooglePlay,
		AppleStore,
		ShinMaGate,
	}

	[Flags]
	public enum Language
	{
		zhTW = 1 << 0,
		enUS = 1 << 1,
	}

	public const Language LANGUAGE = Language.zhTW;
	/// <summary>
	/// This string is written separately from LANGUAGE, so the two must be kept matching by hand.
	/// </summary>
	public const string LANGUAGE_STRING = "zhTW";
}
