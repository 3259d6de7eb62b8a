/*
 * Collects localization term keys as string constants, so callers name a term by identifier rather
 * than by literal. Top-level constants are keys with no category, and each nested static class
 * gathers the keys that share one path prefix, with '/' between segments. A class name is its
 * prefix with '/' turned into '_', and a constant name is the last segment with any character not
 * allowed in a C# identifier turned into '_'. Nothing here holds state or runs code.
 */
namespace I2.Loc
{
	/// <summary>
	/// Constants are inlined into every caller at compile time, so a changed value reaches only
	/// code compiled against the change; callers bind to the constant's name, while its string
	/// value is the key itself.
	/// </summary>
	public static class ScriptTerms
	{
		/// <summary>
		/// Root-level keys carry no '/' prefix, so each value is identical to its constant name, as
		/// in APPLIED = "APPLIED"; the list runs in ordinal order of the values from APPLIED down
		/// to USE_BOOSTER.
		/// </summary>
		public const string APPLIED = "APPLIED";

		public const string APPLY = "APPLY";

		public const string BACK = "BACK";

		public const string BOOSTER = "BOOSTER";

		/// <summary>
		/// BOOSTERS and BOOSTER_USE_INFO come after BOOSTER because ordinal comparison puts 'S'
		/// (83) before '_' (95); the same rule places NOT_ENOUGH_GOLD before NO_ENERGY_TITLE and
		/// USED before USE_BOOSTER.
		/// </summary>
		public const string BOOSTERS = "BOOSTERS";

		public const string BOOSTER_USE_INFO = "BOOSTER_USE_INFO";

		public const string BUY = "BUY";

		/// <summary>
		/// This key and COME_BACK_NOTIFICATION_TITLE differ only in their final word and are two
		/// separate keys.
		/// </summary>
		public const string COME_BACK_NOTIFICATION_TEXT = "COME_BACK_NOTIFICATION_TEXT";

		public const string COME_BACK_NOTIFICATION_TITLE = "COME_BACK_NOTIFICATION_TITLE";

		public const string CONTINUE = "CONTINUE";

		public const string ENERGY_RESTORE_FORMAT = "ENERGY_RESTORE_FORMAT";

		public const string ENERGY_WARNING_EXIT = "ENERGY_WARNING_EXIT";

		public const string ENERGY_WARNING_RESTART = "ENERGY_WARNING_RESTART";

		public const string GAME_COMPLETE_TEXT = "GAME_COMPLETE_TEXT";

		public const string GAME_LOSE = "GAME_LOSE";

		public const string GAME_WIN = "GAME_WIN";

		public const string LANGUAGE = "LANGUAGE";

		public const string LEVEL_PATTERN = "LEVEL_PATTERN";

		public const string LVL_FORMAT = "LVL_FORMAT";

		public const string MUSIC = "MUSIC";

		/// <summary>
		/// This is the bare key "NEW_ITEM"; TUTORIAL_OLD.NEW_ITEM is a different key,
		/// "TUTORIAL_OLD/NEW_ITEM", so the qualifying class decides which string a reference
		/// yields.
		/// </summary>
		public const string NEW_ITEM = "NEW_ITEM";

		public const string NOT_ENOUGH_ENERGY_TITLE = "NOT_ENOUGH_ENERGY_TITLE";

		public const string NOT_ENOUGH_GOLD = "NOT_ENOUGH_GOLD";

		public const string NO_ENERGY_TITLE = "NO_ENERGY_TITLE";

		public const string NO_NETWORK_CONNECTION = "NO_NETWORK_CONNECTION";

		public const string OK = "OK";

		public const string PAUSE = "PAUSE";

		public const string PLAY = "PLAY";

		public const string REPLAY = "REPLAY";

		public const string RESTORE = "RESTORE";

		public const string RETRY = "RETRY";

		public const string REWARD = "REWARD";

		public const string REWARD_NEW_ITEM = "REWARD_NEW_ITEM";

		public const string REWARD_SELECT = "REWARD_SELECT";

		public const string SETTINGS = "SETTINGS";

		public const string SHOP = "SHOP";

		public const string SHOP_BUTTON = "SHOP_BUTTON";

		public const string SHOP_RECOMMENDED = "SHOP_RECOMMENDED";

		public const string SOUND = "SOUND";

		public const string SYS_PLACEHOLDER = "SYS_PLACEHOLDER";

		public const string TAP_TO_CONTINUE = "TAP_TO_CONTINUE";

		public const string TARGET = "TARGET";

		public const string TASKS_TITLE = "TASKS_TITLE";

		public const string THANK_YOU = "THANK_YOU";

		public const string UPDATE = "UPDATE";

		public const string UPDATE_GAME_TEXT = "UPDATE_GAME_TEXT";

		public const string UPGRADE = "UPGRADE";

		public const string USE = "USE";

		public const string USED = "USED";

		public const string USED_BOOSTER = "USED_BOOSTER";

		public const string USE_BOOSTER = "USE_BOOSTER";

		/// <summary>
		/// Each nested class from here on holds keys whose path starts with the class name's
		/// segments; for example, BOOSTER_TYPES.EXTRA_TIME_DESC is the key
		/// "BOOSTER_TYPES/EXTRA_TIME_DESC". The nested classes also appear in ordinal order of
		/// their names.
		/// </summary>
		public static class BOOSTER_TYPES
		{
			/// <summary>
			/// This group holds _DESC/_TITLE pairs for three names, sorted so that each _DESC comes
			/// right before its _TITLE.
			/// </summary>
			public const string EXTRA_CLIENTS_DESC = "BOOSTER_TYPES/EXTRA_CLIENTS_DESC";
			public const string EXTRA_CLIENTS_TITLE = "BOOSTER_TYPES/EXTRA_CLIENTS_TITLE";
			public const string EXTRA_LIKES_DESC = "BOOSTER_TYPES/EXTRA_LIKES_DESC";
			public const string EXTRA_LIKES_TITLE = "BOOSTER_TYPES/EXTRA_LIKES_TITLE";
			public const string EXTRA_TIME_DESC = "BOOSTER_TYPES/EXTRA_TIME_DESC";
			public const string EXTRA_TIME_TITLE = "BOOSTER_TYPES/EXTRA_TIME_TITLE";
		}

		/// <summary>
		/// The class name joins two path segments with '_': "LEVEL_PARAMETERS/CONDITION/TIME"
		/// becomes LEVEL_PARAMETERS_CONDITION.TIME, so two levels of nesting are flattened into one
		/// class.
		/// </summary>
		public static class LEVEL_PARAMETERS_CONDITION
		{
			/// <summary>
			/// CHARACTERS and ORDERUSED also appear in LEVEL_PARAMETERS_TARGET, but the middle
			/// segment makes the values distinct, so the two classes are not interchangeable.
			/// </summary>
			public const string CHARACTERS = "LEVEL_PARAMETERS/CONDITION/CHARACTERS";
			public const string ORDERUSED = "LEVEL_PARAMETERS/CONDITION/ORDERUSED";
			public const string TIME = "LEVEL_PARAMETERS/CONDITION/TIME";
		}

		/// <summary>
		/// LOSE_CONDITION is a different second segment from CONDITION, so these keys get their own
		/// class even though both share the LEVEL_PARAMETERS root.
		/// </summary>
		public static class LEVEL_PARAMETERS_LOSE_CONDITION
		{
			public const string ORDERFAILED = "LEVEL_PARAMETERS/LOSE_CONDITION/ORDERFAILED";
			public const string PRODUCTDROPPED = "LEVEL_PARAMETERS/LOSE_CONDITION/PRODUCTDROPPED";
			public const string PRODUCTFAILED = "LEVEL_PARAMETERS/LOSE_CONDITION/PRODUCTFAILED";
		}

		public static class LEVEL_PARAMETERS_TARGET
		{
			/// <summary>
			/// Four keys sorted by value; LIKES and STARS exist only under TARGET, while CHARACTERS
			/// and ORDERUSED have counterparts under CONDITION.
			/// </summary>
			public const string CHARACTERS = "LEVEL_PARAMETERS/TARGET/CHARACTERS";
			public const string LIKES = "LEVEL_PARAMETERS/TARGET/LIKES";
			public const string ORDERUSED = "LEVEL_PARAMETERS/TARGET/ORDERUSED";
			public const string STARS = "LEVEL_PARAMETERS/TARGET/STARS";
		}

		/// <summary>
		/// MAP holds one standalone key, then SHOP_DESC_n and SHOP_NAME_n for n from 1 to 4. Every
		/// _DESC key sorts ahead of every _NAME key, so matching entries sit four lines apart
		/// rather than side by side.
		/// </summary>
		public static class MAP
		{
			public const string SHOP_COMING_SOON = "MAP/SHOP_COMING_SOON";
			public const string SHOP_DESC_1 = "MAP/SHOP_DESC_1";
			public const string SHOP_DESC_2 = "MAP/SHOP_DESC_2";
			public const string SHOP_DESC_3 = "MAP/SHOP_DESC_3";
			public const string SHOP_DESC_4 = "MAP/SHOP_DESC_4";
			public const string SHOP_NAME_1 = "MAP/SHOP_NAME_1";
			public const string SHOP_NAME_2 = "MAP/SHOP_NAME_2";
			public const string SHOP_NAME_3 = "MAP/SHOP_NAME_3";
			public const string SHOP_NAME_4 = "MAP/SHOP_NAME_4";
		}

		/// <summary>
		/// Only keys exactly one segment below SHOP_CONTEXT live here; deeper paths such as
		/// SHOP_CONTEXT/SHARED/... and SHOP_CONTEXT/PARIS/SEGMENT_0/... get their own sibling
		/// classes instead of being nested inside this one.
		/// </summary>
		public static class SHOP_CONTEXT
		{
			/// <summary>
			/// The segment "***NEW***" contains '*', which C# identifiers cannot hold, so each '*'
			/// becomes '_' in the name ___NEW___; it sorts first because '*' (42) comes before
			/// every letter.
			/// </summary>
			public const string ___NEW___ = "SHOP_CONTEXT/***NEW***";
			public const string BRACELETACCESSORY_1 = "SHOP_CONTEXT/BRACELETACCESSORY_1";
			public const string BRACELETACCESSORY_2 = "SHOP_CONTEXT/BRACELETACCESSORY_2";
			public const string BRACELETACCESSORY_3 = "SHOP_CONTEXT/BRACELETACCESSORY_3";
			public const string BRACELETBOX_1 = "SHOP_CONTEXT/BRACELETBOX_1";
			public const string BRACELETDUMMY = "SHOP_CONTEXT/BRACELETDUMMY";
			public const string DRESSACCESSORY_1_1 = "SHOP_CONTEXT/DRESSACCESSORY_1_1";
			public const string DRESSDUMMY = "SHOP_CONTEXT/DRESSDUMMY";
			public const string DRESSSTORAGE_1 = "SHOP_CONTEXT/DRESSSTORAGE_1";
			/// <summary>
			/// Digits and underscores already inside a segment are kept as they are, so
			/// DRESSTOP_2_1 maps to "SHOP_CONTEXT/DRESSTOP_2_1" with no character conversion.
			/// </summary>
			public const string DRESSTOP_2_1 = "SHOP_CONTEXT/DRESSTOP_2_1";
			public const string DRESSTOP_2_2 = "SHOP_CONTEXT/DRESSTOP_2_2";
			public const string JEANSSTORAGE_1 = "SHOP_CONTEXT/JEANSSTORAGE_1";
			public const string MAKEUP_1 = "SHOP_CONTEXT/MAKEUP_1";
			public const string PARAM_LIKES = "SHOP_CONTEXT/PARAM_LIKES";
			public const string PARAM_SEC = "SHOP_CONTEXT/PARAM_SEC";
			public const string SHOESBOX_1 = "SHOP_CONTEXT/SHOESBOX_1";
			public const string SHOESBOX_2 = "SHOP_CONTEXT/SHOESBOX_2";
			public const string SHOESDUMMY = "SHOP_CONTEXT/SHOESDUMMY";
			public const string STEAMER = "SHOP_CONTEXT/STEAMER";
		}

		/// <summary>
		/// The three-segment prefix "SHOP_CONTEXT/PARIS/SEGMENT_0" is flattened into one class
		/// name; its DRESSACCESSORY_1_1 is a different key from SHOP_CONTEXT.DRESSACCESSORY_1_1.
		/// </summary>
		public static class SHOP_CONTEXT_PARIS_SEGMENT_0
		{
			/// <summary>
			/// Four keys cover the suffixes _1_1, _1_2, _2_1 and _2_2, listed in ordinal order.
			/// </summary>
			public const string DRESSACCESSORY_1_1 = "SHOP_CONTEXT/PARIS/SEGMENT_0/DRESSACCESSORY_1_1";
			public const string DRESSACCESSORY_1_2 = "SHOP_CONTEXT/PARIS/SEGMENT_0/DRESSACCESSORY_1_2";
			public const string DRESSACCESSORY_2_1 = "SHOP_CONTEXT/PARIS/SEGMENT_0/DRESSACCESSORY_2_1";
			public const string DRESSACCESSORY_2_2 = "SHOP_CONTEXT/PARIS/SEGMENT_0/DRESSACCESSORY_2_2";
		}

		/// <summary>
		/// These are keys under SHOP_CONTEXT/SHARED. BAGBOX_1 comes before BAG_1 because 'B' (66)
		/// sorts before '_' (95), which is why the shorter name comes second.
		/// </summary>
		public static class SHOP_CONTEXT_SHARED
		{
			public const string BAGBOX_1 = "SHOP_CONTEXT/SHARED/BAGBOX_1";
			public const string BAG_1 = "SHOP_CONTEXT/SHARED/BAG_1";
			/// <summary>
			/// DRESSDUMMY, SHOESBOX_1 and STEAMER repeat names from SHOP_CONTEXT, yet their values
			/// carry the SHARED segment, so they are different keys.
			/// </summary>
			public const string DRESSDUMMY = "SHOP_CONTEXT/SHARED/DRESSDUMMY";
			public const string DRESS_1 = "SHOP_CONTEXT/SHARED/DRESS_1";
			public const string SHOESBOX_1 = "SHOP_CONTEXT/SHARED/SHOESBOX_1";
			public const string SHOES_1 = "SHOP_CONTEXT/SHARED/SHOES_1";
			public const string STEAMER = "SHOP_CONTEXT/SHARED/STEAMER";
		}

		/// <summary>
		/// Five keys sit directly under SOCIAL. SIGN_IN and SIGN_IN_SUGGEST are separate keys, as
		/// are SIGN_OUT and SIGN_OUT_CONFIRM.
		/// </summary>
		public static class SOCIAL
		{
			public const string LOAD_CLOUD_SAVES_SUGGEST = "SOCIAL/LOAD_CLOUD_SAVES_SUGGEST";
			public const string SIGN_IN = "SOCIAL/SIGN_IN";
			public const string SIGN_IN_SUGGEST = "SOCIAL/SIGN_IN_SUGGEST";
			public const string SIGN_OUT = "SOCIAL/SIGN_OUT";
			public const string SIGN_OUT_CONFIRM = "SOCIAL/SIGN_OUT_CONFIRM";
		}

		/// <summary>
		/// These are keys under TUTORIAL. Many last segments, such as GAME_BONUSLIKES_1 or
		/// MAP_NOLIVES_1, also occur in TUTORIAL_OLD, so only the class qualifier separates the two
		/// sets of values.
		/// </summary>
		public static class TUTORIAL
		{
			public const string GAME_BONUSLIKES_1 = "TUTORIAL/GAME_BONUSLIKES_1";
			public const string GAME_BOOSTERSGAMEOVER_EXTRA_CLIENTS = "TUTORIAL/GAME_BOOSTERSGAMEOVER_EXTRA_CLIENTS";
			public const string GAME_BOOSTERSGAMEOVER_EXTRA_TIME = "TUTORIAL/GAME_BOOSTERSGAMEOVER_EXTRA_TIME";
			/// <summary>
			/// Two-digit suffixes 01 to 05 keep this run in numeric order under the ordinal sort.
			/// </summary>
			public const string GAME_COMBO_ORDERS_01 = "TUTORIAL/GAME_COMBO_ORDERS_01";
			public const string GAME_COMBO_ORDERS_02 = "TUTORIAL/GAME_COMBO_ORDERS_02";
			public const string GAME_COMBO_ORDERS_03 = "TUTORIAL/GAME_COMBO_ORDERS_03";
			public const string GAME_COMBO_ORDERS_04 = "TUTORIAL/GAME_COMBO_ORDERS_04";
			public const string GAME_COMBO_ORDERS_05 = "TUTORIAL/GAME_COMBO_ORDERS_05";
			public const string GAME_CONDITION_FAILED_CHARACTERS = "TUTORIAL/GAME_CONDITION_FAILED_CHARACTERS";
			public const string GAME_CONDITION_FAILED_ORDER_FAILED = "TUTORIAL/GAME_CONDITION_FAILED_ORDER_FAILED";
			public const string GAME_CONDITION_FAILED_ORDER_USED = "TUTORIAL/GAME_CONDITION_FAILED_ORDER_USED";
			public const string GAME_CONDITION_FAILED_PRODUCT_DROPPED_1 = "TUTORIAL/GAME_CONDITION_FAILED_PRODUCT_DROPPED_1";
			public const string GAME_CONDITION_FAILED_PRODUCT_DROPPED_2 = "TUTORIAL/GAME_CONDITION_FAILED_PRODUCT_DROPPED_2";
			public const string GAME_CONDITION_FAILED_TIME = "TUTORIAL/GAME_CONDITION_FAILED_TIME";
			/// <summary>
			/// GAME_DROPITEM_1 and GAME_DROP_ITEM are two separate keys that differ by the
			/// underscore inside DROP_ITEM; the one without it sorts first because 'I' comes before
			/// '_'.
			/// </summary>
			public const string GAME_DROPITEM_1 = "TUTORIAL/GAME_DROPITEM_1";
			public const string GAME_DROP_ITEM = "TUTORIAL/GAME_DROP_ITEM";
			public const string GAME_LOSE_CONDITION_ORDER_FAILED_01 = "TUTORIAL/GAME_LOSE_CONDITION_ORDER_FAILED_01";
			public const string GAME_LOSE_CONDITION_ORDER_FAILED_02 = "TUTORIAL/GAME_LOSE_CONDITION_ORDER_FAILED_02";
			public const string GAME_MAKEUP_BROKEN = "TUTORIAL/GAME_MAKEUP_BROKEN";
			public const string GAME_ORDERS_BEGINNING_01 = "TUTORIAL/GAME_ORDERS_BEGINNING_01";
			public const string GAME_ORDERS_BEGINNING_02 = "TUTORIAL/GAME_ORDERS_BEGINNING_02";
			public const string GAME_PRODUCTION_BEGINNING_01 = "TUTORIAL/GAME_PRODUCTION_BEGINNING_01";
			public const string GAME_PRODUCTION_BEGINNING_02 = "TUTORIAL/GAME_PRODUCTION_BEGINNING_02";
			public const string GAME_PRODUCTION_BEGINNING_03 = "TUTORIAL/GAME_PRODUCTION_BEGINNING_03";
			public const string GAME_PRODUCTION_BEGINNING_04 = "TUTORIAL/GAME_PRODUCTION_BEGINNING_04";
			public const string GAME_PRODUCTION_BEGINNING_05 = "TUTORIAL/GAME_PRODUCTION_BEGINNING_05";
			public const string GAME_PRODUCTION_BEGINNING_06 = "TUTORIAL/GAME_PRODUCTION_BEGINNING_06";
			public const string GAME_PRODUCTION_BEGINNING_07 = "TUTORIAL/GAME_PRODUCTION_BEGINNING_07";
			/// <summary>
			/// The BEGINNING run jumps from 07 to 14, and the BRACELETS run below has only 01 and
			/// 03; only the listed suffixes exist as constants here.
			/// </summary>
			public const string GAME_PRODUCTION_BEGINNING_14 = "TUTORIAL/GAME_PRODUCTION_BEGINNING_14";
			public const string GAME_PRODUCTION_BRACELETS_01 = "TUTORIAL/GAME_PRODUCTION_BRACELETS_01";
			public const string GAME_PRODUCTION_BRACELETS_03 = "TUTORIAL/GAME_PRODUCTION_BRACELETS_03";
			public const string GAME_PRODUCTION_MAKEUP_01 = "TUTORIAL/GAME_PRODUCTION_MAKEUP_01";
			public const string GAME_PRODUCTION_MAKEUP_02 = "TUTORIAL/GAME_PRODUCTION_MAKEUP_02";
			public const string GAME_PRODUCTION_MAKEUP_03 = "TUTORIAL/GAME_PRODUCTION_MAKEUP_03";
			public const string GAME_PRODUCTION_SHOES_01 = "TUTORIAL/GAME_PRODUCTION_SHOES_01";
			public const string GAME_PRODUCTION_SHOES_02 = "TUTORIAL/GAME_PRODUCTION_SHOES_02";
			public const string GAME_PRODUCTION_SHOES_03 = "TUTORIAL/GAME_PRODUCTION_SHOES_03";
			public const string GAME_STEAMER_BROKEN = "TUTORIAL/GAME_STEAMER_BROKEN";
			public const string GAME_TARGET_LIKES_01 = "TUTORIAL/GAME_TARGET_LIKES_01";
			public const string GAME_TARGET_LIKES_02 = "TUTORIAL/GAME_TARGET_LIKES_02";
			public const string GAME_TARGET_STARS_01 = "TUTORIAL/GAME_TARGET_STARS_01";
			public const string GAME_TARGET_STARS_02 = "TUTORIAL/GAME_TARGET_STARS_02";
			/// <summary>
			/// Keys with the MAP_ prefix follow all the GAME_ keys in this class, and the SHOP_
			/// keys come last, in line with the ordinal sort of the full values.
			/// </summary>
			public const string MAP_BEGININNG_1 = "TUTORIAL/MAP_BEGININNG_1";
			public const string MAP_BOOSTERS_01 = "TUTORIAL/MAP_BOOSTERS_01";
			public const string MAP_LEVEL_TARGETS_01 = "TUTORIAL/MAP_LEVEL_TARGETS_01";
			public const string MAP_LOSTLIFE_01 = "TUTORIAL/MAP_LOSTLIFE_01";
			public const string MAP_LOSTLIFE_02 = "TUTORIAL/MAP_LOSTLIFE_02";
			public const string MAP_NOLIVES_1 = "TUTORIAL/MAP_NOLIVES_1";
			public const string MAP_NOLIVES_2 = "TUTORIAL/MAP_NOLIVES_2";
			public const string MAP_SHOP_PASSES_01 = "TUTORIAL/MAP_SHOP_PASSES_01";
			public const string MAP_SHOP_PASSES_02 = "TUTORIAL/MAP_SHOP_PASSES_02";
			public const string MAP_UPGRADE_ITEMS_01 = "TUTORIAL/MAP_UPGRADE_ITEMS_01";
			public const string SHOP_UPGRADE_ITEMS_01 = "TUTORIAL/SHOP_UPGRADE_ITEMS_01";
			public const string SHOP_UPGRADE_ITEMS_02 = "TUTORIAL/SHOP_UPGRADE_ITEMS_02";
			public const string SHOP_UPGRADE_ITEMS_03 = "TUTORIAL/SHOP_UPGRADE_ITEMS_03";
		}

		/// <summary>
		/// These are keys under TUTORIAL_OLD, a root separate from TUTORIAL. References through
		/// TUTORIAL_OLD.X and TUTORIAL.X yield different strings even where X is the same name.
		/// </summary>
		public static class TUTORIAL_OLD
		{
			/// <summary>
			/// BARRIER_STARTED sorts first and V1_BARRIER_STARTED last; they are separate keys even
			/// though one name contains the other.
			/// </summary>
			public const string BARRIER_STARTED = "TUTORIAL_OLD/BARRIER_STARTED";
			public const string GAME_BONUSLIKES_1 = "TUTORIAL_OLD/GAME_BONUSLIKES_1";
			public const string GAME_BOOSTERSGAMEOVER_1 = "TUTORIAL_OLD/GAME_BOOSTERSGAMEOVER_1";
			public const string GAME_COMPLEX_ORDER_01 = "TUTORIAL_OLD/GAME_COMPLEX_ORDER_01";
			public const string GAME_COMPLEX_ORDER_02 = "TUTORIAL_OLD/GAME_COMPLEX_ORDER_02";
			public const string GAME_COMPLEX_ORDER_03 = "TUTORIAL_OLD/GAME_COMPLEX_ORDER_03";
			public const string GAME_COMPLEX_ORDER_04 = "TUTORIAL_OLD/GAME_COMPLEX_ORDER_04";
			public const string GAME_CONDITION_FAILED_CHARACTERS = "TUTORIAL_OLD/GAME_CONDITION_FAILED_CHARACTERS";
			public const string GAME_CONDITION_FAILED_ORDER_FAILED_1 = "TUTORIAL_OLD/GAME_CONDITION_FAILED_ORDER_FAILED_1";
			public const string GAME_CONDITION_FAILED_ORDER_FAILED_2 = "TUTORIAL_OLD/GAME_CONDITION_FAILED_ORDER_FAILED_2";
			public const string GAME_CONDITION_FAILED_ORDER_USED = "TUTORIAL_OLD/GAME_CONDITION_FAILED_ORDER_USED";
			public const string GAME_CONDITION_FAILED_PRODUCT_DROPPED_1 = "TUTORIAL_OLD/GAME_CONDITION_FAILED_PRODUCT_DROPPED_1";
			public const string GAME_CONDITION_FAILED_PRODUCT_DROPPED_2 = "TUTORIAL_OLD/GAME_CONDITION_FAILED_PRODUCT_DROPPED_2";
			public const string GAME_CONDITION_FAILED_TIME = "TUTORIAL_OLD/GAME_CONDITION_FAILED_TIME";
			public const string GAME_DECOR_ORDER_01 = "TUTORIAL_OLD/GAME_DECOR_ORDER_01";
			public const string GAME_DECOR_ORDER_02 = "TUTORIAL_OLD/GAME_DECOR_ORDER_02";
			public const string GAME_DECOR_ORDER_03 = "TUTORIAL_OLD/GAME_DECOR_ORDER_03";
			public const string GAME_DECOR_ORDER_04 = "TUTORIAL_OLD/GAME_DECOR_ORDER_04";
			public const string GAME_DROPITEM_1 = "TUTORIAL_OLD/GAME_DROPITEM_1";
			/// <summary>
			/// A segment with parentheses and a comma, such as "GAME_NEW_ITEM_BAGDUMMY(3,3)",
			/// cannot be an identifier, so '(', ',' and ')' each become '_', giving
			/// GAME_NEW_ITEM_BAGDUMMY_3_3_. The trailing '_' comes from the ')'.
			/// </summary>
			public const string GAME_NEW_ITEM_BAGDUMMY_3_3_ = "TUTORIAL_OLD/GAME_NEW_ITEM_BAGDUMMY(3,3)";
			public const string GAME_NEW_ITEM_CLOTHMAKER_0_2_ = "TUTORIAL_OLD/GAME_NEW_ITEM_CLOTHMAKER(0,2)";
			public const string GAME_NEW_ITEM_DRESSDUMMY_2_2_ = "TUTORIAL_OLD/GAME_NEW_ITEM_DRESSDUMMY(2,2)";
			public const string GAME_NEW_ITEM_DRESSMAKER_2_3_ = "TUTORIAL_OLD/GAME_NEW_ITEM_DRESSMAKER(2,3)";
			public const string GAME_NEW_ITEM_EARRINGSDUMMY_2_2_ = "TUTORIAL_OLD/GAME_NEW_ITEM_EARRINGSDUMMY(2,2)";
			public const string GAME_NEW_ITEM_EARRINGSMAKER_0_2_ = "TUTORIAL_OLD/GAME_NEW_ITEM_EARRINGSMAKER(0,2)";
			/// <summary>
			/// GLASSES_1(0,1) becomes GLASSES_1_0_1_, so the digit belonging to the name and the
			/// two digits in parentheses run together; only the value string shows which is which.
			/// </summary>
			public const string GAME_NEW_ITEM_GLASSES_1_0_1_ = "TUTORIAL_OLD/GAME_NEW_ITEM_GLASSES_1(0,1)";
			public const string GAME_NEW_ITEM_GLASSES_2_0_1_ = "TUTORIAL_OLD/GAME_NEW_ITEM_GLASSES_2(0,1)";
			public const string GAME_NEW_ITEM_SHOES_2_0_1_ = "TUTORIAL_OLD/GAME_NEW_ITEM_SHOES_2(0,1)";
			/// <summary>
			/// The BEGINNING run here goes from 01 to 09 without gaps, unlike the run in the
			/// TUTORIAL class.
			/// </summary>
			public const string GAME_PRODUCTION_BEGINNING_01 = "TUTORIAL_OLD/GAME_PRODUCTION_BEGINNING_01";
			public const string GAME_PRODUCTION_BEGINNING_02 = "TUTORIAL_OLD/GAME_PRODUCTION_BEGINNING_02";
			public const string GAME_PRODUCTION_BEGINNING_03 = "TUTORIAL_OLD/GAME_PRODUCTION_BEGINNING_03";
			public const string GAME_PRODUCTION_BEGINNING_04 = "TUTORIAL_OLD/GAME_PRODUCTION_BEGINNING_04";
			public const string GAME_PRODUCTION_BEGINNING_05 = "TUTORIAL_OLD/GAME_PRODUCTION_BEGINNING_05";
			public const string GAME_PRODUCTION_BEGINNING_06 = "TUTORIAL_OLD/GAME_PRODUCTION_BEGINNING_06";
			public const string GAME_PRODUCTION_BEGINNING_07 = "TUTORIAL_OLD/GAME_PRODUCTION_BEGINNING_07";
			public const string GAME_PRODUCTION_BEGINNING_08 = "TUTORIAL_OLD/GAME_PRODUCTION_BEGINNING_08";
			public const string GAME_PRODUCTION_BEGINNING_09 = "TUTORIAL_OLD/GAME_PRODUCTION_BEGINNING_09";
			public const string GAME_PRODUCTION_DRAFT_01 = "TUTORIAL_OLD/GAME_PRODUCTION_DRAFT_01";
			public const string GAME_PRODUCTION_DRAFT_02 = "TUTORIAL_OLD/GAME_PRODUCTION_DRAFT_02";
			public const string GAME_PRODUCTION_DRAFT_03 = "TUTORIAL_OLD/GAME_PRODUCTION_DRAFT_03";
			public const string GAME_PRODUCTION_SECOND_DRESS_01 = "TUTORIAL_OLD/GAME_PRODUCTION_SECOND_DRESS_01";
			public const string GAME_PRODUCTION_SELECT_01 = "TUTORIAL_OLD/GAME_PRODUCTION_SELECT_01";
			public const string GAME_PRODUCTION_SELECT_02 = "TUTORIAL_OLD/GAME_PRODUCTION_SELECT_02";
			public const string GAME_PRODUCTION_SELECT_03 = "TUTORIAL_OLD/GAME_PRODUCTION_SELECT_03";
			public const string GAME_PRODUCTION_SELECT_04 = "TUTORIAL_OLD/GAME_PRODUCTION_SELECT_04";
			public const string GAME_SIMPLE_ORDER_01 = "TUTORIAL_OLD/GAME_SIMPLE_ORDER_01";
			public const string GAME_SIMPLE_ORDER_02 = "TUTORIAL_OLD/GAME_SIMPLE_ORDER_02";
			public const string GAME_SIMPLE_ORDER_03 = "TUTORIAL_OLD/GAME_SIMPLE_ORDER_03";
			public const string GAME_SIMPLE_ORDER_04 = "TUTORIAL_OLD/GAME_SIMPLE_ORDER_04";
			public const string GAME_SIMPLE_ORDER_05 = "TUTORIAL_OLD/GAME_SIMPLE_ORDER_05";
			public const string GAME_SIMPLE_ORDER_06 = "TUTORIAL_OLD/GAME_SIMPLE_ORDER_06";
			public const string GAME_TARGET_CHARACTERS_01 = "TUTORIAL_OLD/GAME_TARGET_CHARACTERS_01";
			public const string GAME_TARGET_CHARACTERS_02 = "TUTORIAL_OLD/GAME_TARGET_CHARACTERS_02";
			public const string GAME_TARGET_LIKES_01 = "TUTORIAL_OLD/GAME_TARGET_LIKES_01";
			public const string GAME_TARGET_LIKES_02 = "TUTORIAL_OLD/GAME_TARGET_LIKES_02";
			public const string GAME_TARGET_ORDER_USED_01 = "TUTORIAL_OLD/GAME_TARGET_ORDER_USED_01";
			public const string GAME_TARGET_ORDER_USED_02 = "TUTORIAL_OLD/GAME_TARGET_ORDER_USED_02";
			public const string GAME_TARGET_STARS_01 = "TUTORIAL_OLD/GAME_TARGET_STARS_01";
			public const string GAME_TARGET_STARS_02 = "TUTORIAL_OLD/GAME_TARGET_STARS_02";
			/// <summary>
			/// LOBBY_ keys are grouped by the word after LOBBY_ (BAG, BEGINNING, TASKS). BAG and
			/// TASKS share the same five suffixes: BUY, ITEM_1, ITEM_2, OPEN and START_GAME_1.
			/// </summary>
			public const string LOBBY_BAG_BUY = "TUTORIAL_OLD/LOBBY_BAG_BUY";
			public const string LOBBY_BAG_ITEM_1 = "TUTORIAL_OLD/LOBBY_BAG_ITEM_1";
			public const string LOBBY_BAG_ITEM_2 = "TUTORIAL_OLD/LOBBY_BAG_ITEM_2";
			public const string LOBBY_BAG_OPEN = "TUTORIAL_OLD/LOBBY_BAG_OPEN";
			public const string LOBBY_BAG_START_GAME_1 = "TUTORIAL_OLD/LOBBY_BAG_START_GAME_1";
			public const string LOBBY_BEGINNING_1 = "TUTORIAL_OLD/LOBBY_BEGINNING_1";
			public const string LOBBY_BEGINNING_2 = "TUTORIAL_OLD/LOBBY_BEGINNING_2";
			public const string LOBBY_BEGINNING_START_GAME_1 = "TUTORIAL_OLD/LOBBY_BEGINNING_START_GAME_1";
			public const string LOBBY_BEGINNING_START_GAME_2 = "TUTORIAL_OLD/LOBBY_BEGINNING_START_GAME_2";
			public const string LOBBY_TASKS_BUY = "TUTORIAL_OLD/LOBBY_TASKS_BUY";
			public const string LOBBY_TASKS_ITEM_1 = "TUTORIAL_OLD/LOBBY_TASKS_ITEM_1";
			public const string LOBBY_TASKS_ITEM_2 = "TUTORIAL_OLD/LOBBY_TASKS_ITEM_2";
			public const string LOBBY_TASKS_OPEN = "TUTORIAL_OLD/LOBBY_TASKS_OPEN";
			public const string LOBBY_TASKS_START_GAME_1 = "TUTORIAL_OLD/LOBBY_TASKS_START_GAME_1";
			public const string MAP_BEGININNG_1 = "TUTORIAL_OLD/MAP_BEGININNG_1";
			public const string MAP_BOOSTERS_1 = "TUTORIAL_OLD/MAP_BOOSTERS_1";
			public const string MAP_BOOSTERS_2 = "TUTORIAL_OLD/MAP_BOOSTERS_2";
			public const string MAP_BOOSTERS_3 = "TUTORIAL_OLD/MAP_BOOSTERS_3";
			public const string MAP_LOSTLIFE_1 = "TUTORIAL_OLD/MAP_LOSTLIFE_1";
			public const string MAP_NOLIVES_1 = "TUTORIAL_OLD/MAP_NOLIVES_1";
			public const string MAP_NOLIVES_2 = "TUTORIAL_OLD/MAP_NOLIVES_2";
			public const string NEW_ITEM = "TUTORIAL_OLD/NEW_ITEM";
			/// <summary>
			/// REFILL_ITEMS, REFILL_ITEMS_NOT_WORKING and REFILL_ITEMS_WORKING are three distinct
			/// keys; the bare one sorts first because it is a prefix of the others.
			/// </summary>
			public const string REFILL_DECOR = "TUTORIAL_OLD/REFILL_DECOR";
			public const string REFILL_ITEMS = "TUTORIAL_OLD/REFILL_ITEMS";
			public const string REFILL_ITEMS_NOT_WORKING = "TUTORIAL_OLD/REFILL_ITEMS_NOT_WORKING";
			public const string REFILL_ITEMS_WORKING = "TUTORIAL_OLD/REFILL_ITEMS_WORKING";
			public const string V1_BARRIER_STARTED = "TUTORIAL_OLD/V1_BARRIER_STARTED";
		}

		/// <summary>
		/// The path "TUTORIAL_OLD/TUTORIAL" gets a class of its own rather than living inside
		/// TUTORIAL_OLD, in the same way that SHOP_CONTEXT_SHARED sits beside SHOP_CONTEXT.
		/// </summary>
		public static class TUTORIAL_OLD_TUTORIAL
		{
			/// <summary>
			/// Four keys, LOBBY_SKINS_1 to _4. Their values carry the extra TUTORIAL segment, so
			/// none of them collide with the LOBBY_ keys in TUTORIAL_OLD.
			/// </summary>
			public const string LOBBY_SKINS_1 = "TUTORIAL_OLD/TUTORIAL/LOBBY_SKINS_1";
			public const string LOBBY_SKINS_2 = "TUTORIAL_OLD/TUTORIAL/LOBBY_SKINS_2";
			public const string LOBBY_SKINS_3 = "TUTORIAL_OLD/TUTORIAL/LOBBY_SKINS_3";
			public const string LOBBY_SKINS_4 = "TUTORIAL_OLD/TUTORIAL/LOBBY_SKINS_4";
		}
	}
}
