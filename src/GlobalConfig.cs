/*
 * Holds game-wide constants and static helpers for resource paths, localization keys, packed ids
 * and prices. Cabin indexes, story ids and star ids all pack a group number times 100 plus a
 * position, and the GetCabin* and Cal* helpers pack or unpack that form. The localization helpers
 * only wrap an id in a fixed prefix and suffix to build a key string. The two speed-up cost
 * helpers read their per-diamond rates from GlobalConfigManager at call time. The class keeps no
 * instance state, but several static fields are mutable rather than const.
 */
using UnityEngine;

public class GlobalConfig {
	public const bool isCrypt = false;
	/// <summary>
	/// These keys are static fields rather than const, so code can assign them at runtime.
	/// </summary>
	public static string MD5_KEY = "YOUR_MD5_KEY";
	public static string FISH_KEY = "YOUR_FISH_KEY";
	public static string MAZE_KEY = "YOUR_MAZE_KEY";
	public static int VERSION_CODE_21 = 210;
	public static int VERSION_CODE_22 = 220;
	public static int VERSION_CODE_23 = 230;
	public static int VERSION_CODE_25 = 250;
	public static int VERSION_CODE_26 = 260;
	public const string TASK_ICON_PREFIX = "task_icon_";
	public const string PLAYER_ICON_PREFIX = "player_icon_";
	public const string SAILOR_ICON_ATLAS = "Atlas/SailorIconAtlas";
	public const string SAILOR_PREFAB_PATH = "Character/prefabs/";
	public const string SAILOR_PREFAB_PREFIX = "SailorPrefab";
	public const string SKILL_ICON = "skill_{0}";
	public const string SKILL_COVER = "skill_cover_{0}";
	public const string SAILOR_STAR_PREFAB = "GUI/Sailor/SailorStar{0}";
	public const string FISH_MSG_PATH_PREFIX = "FishMsg";
	public const string MAZE_MSG_PATH_PREFIX = "MazeMsg";
	public const string BUBO_LOG_PATH_PREFIX = "BudoLog/";
	public const string BUDO_LOG_PATH = "{0}.json";
	public const string GVG_LOG_PATH_PREFIX = "GVGLog/";
	public const string GVG_LOG_PATH = "{0}.json";
	
	public const string HASH_MSG_PATH_PREFIX = "HashMsg";
	public const string MD5_MSG_PATH_PREFIX = "Md5Msg";
	public const int PLAYER_ICON_MAX_INDEX = 8;
	public const int SAILOR_ICON_MAX_INDEX = 24;
	public const int DIALOG_NOTIFY_EXPEL_SAILOR_STAR = 4;
	public const int PRISON_FREE_ALL_SAILOR_STAR = 3;
	public const int SKILL_SLOT_UNLOCK_VIP_LEVEL = 3;
	public const string RUNTIME_ATLAS_PATH = "Atlas/RuntimeAtlas";
	public const string RUNTIME_ATLAS_SPRITE_NAME = "image";
	/// <summary>
	/// Integer division by 100 drops the column part of an index made by GetCabinIndex and keeps
	/// the row, e.g. 203 gives row 2. Nothing checks the range, so a row beyond CabinType's members
	/// casts to an unnamed enum value.
	/// </summary>
	public static CabinType GetCabinType(int cabinIndex) {
		CabinType cabinType = (CabinType)(cabinIndex / 100);
		return cabinType;
	}
	public const int TOP_UI_DEPTH = -1000;
	public const int LIVING_SAILOR_COUNT = 6;
	public const int BAR_SAILOR_COUNT = 4;

	public const int SKILL_MAX_LEVEL = 10;
	public const int SKILL_SLOT_COUNT = 6;
	public const int NAME_MAX_LENGTH = 12;
	public const int NAME_MIN_LENGTH = 2;
	public const float BATTLE_PROP_TIME_RATIO = 0.5f;
	public static int DEFAULT_SUIT_ID = 1;

	public const float ALL_DREAM_WORK_ID = 99;
	public const float SPEED_UP_MIN_TIME = 10f;
	public const int BUSINESS_UNIT = 600;
	public const int ARENA_COUNT = 20;
	public const int ARENA_TIME = 120;
	public const int UPGRADE_PER_LEVELS = 1;
	public const float COLLECT_SHOW_TIME = 600f;
	public const float ATTACK_RANGE = 0.05f;
	public static int[] SAILOR_STAR_TO_SKILL_LEVEL = new int[]{1,1,1,2,3};
	public const int NULL_CABIN_ID = 0;
	public const int LIMIT_ROB_QUERYED_COUNT = 20;
	public const int LIMIT_ARENA_ENEMY_COUNT = 4;
	public const int LIMIT_ARENA_INFO_COUNT_PER_TIME = 20;
	public const string NPC_PREFIX = "npc";
	public const int ROB_WAIT_TIME = 120;
	public const int LIMIT_REWARD_TIME = 3600;
	public const int LIMIT_TURN_COUNT = 80;
	/// <summary>
	/// CalCabinProp below uses a literal 1000 with the same value, so changing this constant does
	/// not change that formula.
	/// </summary>
	public const int PRECISION_FACTOR = 1000;
	public const int METALL_COMP_ITEM_ADD = 1;
	public const int SOCIETY_MAX_RANK = 1000;
	public const int SOCIETY_MAX_DEVOTE_RANK = 1000;
	public static int[] CABIN_PER_TYPE = new int[]{1,3,2};
	public const string ATTACK_NAME = "attack";
	public const string ARMOR_NAME = "armor";
	public const string MOTION_NAME = "motion";
	public const string HP_NAME = "hp";
	public const string CRIT_NAME = "crit";
	public const string TENACITY_NAME = "tenacity";
	public const string DODGE_NAME = "dodge";
	public const string HIT_NAME = "hit";
	public const string HPMAX_NAME = "hpMax";
	public const string SKILLS_NAME = "skills";
	public const string SKILL_LEVEL_NAME = "level";
	public const string SKILL_ID_NAME = "id";
	
	public const string SAILOR_NAME_SPLIT_KEY = "#";

	public const string NORMAL_SKILL_DATA = "{\"root\" : {\"name\": \"normal\", \"type\": 0,\"isAttack\": 1,\"pro\": 0.7f,\"baseAttackRatio\": 1}}";
	/// <summary>
	/// Both intervals match the 100-per-group packing used by the story and star id helpers near
	/// the end of the class.
	/// </summary>
	public const int CHAPTER_NEXT_INTERVAL = 100;
	public const int SIGN_NEXT_INTERVAL = 100;

	public const int START_OUT_INTERVAL = 1301;
	public const int SIGN_FIRST_INDEX = 0;
	public const int CABIN_FINISH_FAIL_MORE_TIME = 2;
	public const int LIMIT_ACCUM_TIME = 43200;
	public const string ROOT_KEY = "root";
	public const int MAX_SKILLS_COUNT = 6;
	public const int NULL_STORY_ID = 0;
	public const int NULL_STAR_ID = 0;
	public const int FIRST_STAR_ID = 101;
	public const string PARAM_OBJECT_NAME = "_ParamsObject";
	public const float BASE_CRIT_RATIO = 0.3f;
	
	public const float SEVERE_WOUND_RATE = 0.2f;
	
	public const int NORMAL_SKILL_ID = 0;
	public const int CABIN_LIVING_INDEX = 0;
	public const int CABIN_LIVING_NAME_ID = 1001;
	public const int EXPAND_COUNT = 1;
	public const int LIVING_CAPACITY = 5;
	public const int CABIN_COLUMN_COUNT = 100;
	/// <summary>
	/// Computed once when the type initializes, from the number of CabinType names. Adding an enum
	/// member changes this count.
	/// </summary>
	public static int CABIN_ROW_COUNT = System.Enum.GetNames(typeof(CabinType)).Length;
	public const int NULL_CABIN_NAME_ID = 0;
	public const int CABIN_CRYSTAL_MAX_COUNT = 4;
	public const int MAX_ELITE_MEMBER_COUNT = 3;
	
	public const int STAT_LOGIN_STATE = 1;
	public const int STAT_START_GAME = 2;
	public const int STAT_BUILD_ROLE = 3;
	public const int STAT_GUILD = 4;
	public const string STAT_NOTI_EVENT = "stat_events";
	public const string GLOBAL_CONFIG_INIT_EVENT = "global_config_init_event";
	public const string GLOBAL_CONFIG_INIT_PUSH_EVENT = "global_config_init_push_event";
	/// <summary>
	/// Packs a row and column as row * 100 + column, e.g. row 2, column 3 gives 203. The literal
	/// 100 equals CABIN_COLUMN_COUNT. A column of 100 or more spills into the next row, so
	/// GetCabinType would then return a different row.
	/// </summary>
	public static int GetCabinIndex(int row, int column) {
		return row * 100 + column;
	}
	
	public static string GetSkillImageName(int index) {
		return string.Format(SKILL_ICON,index);
	}
	public static string GetSkillCover(int castTime) {
		return string.Format(SKILL_COVER,castTime);
	}
	/// <summary>
	/// Ids of zero or below fall back to 1, so -5 yields "player_icon_1".
	/// </summary>
	public static string GetPhotoNameById(int id) {
		if(id <= 0){
			id=1;
		}
		return PLAYER_ICON_PREFIX + id;
	}
	/// <summary>
	/// Ids up to PLAYER_ICON_MAX_INDEX (8) are shifted by 100, so 3 yields "player_icon_103", while
	/// 9 stays "player_icon_9". Negative ids are shifted too: -1 gives 99.
	/// </summary>
	public static string GetSailorIconNameById(int id) {
		if(id <= PLAYER_ICON_MAX_INDEX){
			id += 100;
		}
		return PLAYER_ICON_PREFIX + id;
	}
	
	/// <summary>
	/// Rounds up, so a partial diamond's worth of time costs a whole diamond. With a rate of 60
	/// seconds, 61 seconds gives 1.02, which becomes 2. A time of zero costs 0.
	/// </summary>
	public static int GetSpeedupMoneyCost(float time) {
		float moneyNeed = time / GlobalConfigManager.SecondsPerDiamond;
		return Mathf.CeilToInt(moneyNeed);
	}
	/// <summary>
	/// Same rounding as GetSpeedupMoneyCost, but uses the pillage rate.
	/// </summary>
	public static int GetRobSpeedupMoneyCost(float time) {
		float moneyNeed = time /GlobalConfigManager.SecondsPerDiamondOfPillage;
		return Mathf.CeilToInt(moneyNeed);
	}
	/// <summary>
	/// Computes ((level + 3.3) / 3.3)^2.7 * 150 and rounds up. The integer divide and multiply by
	/// SKILL_MAX_LEVEL (10) then truncate to a multiple of ten. Level 0 gives 150. Level 1 gives
	/// about 306.5, which rounds up to 307 and truncates to 300.
	/// </summary>
	public static int GetMilitaryStaffPrice(int level) {
		float cost = Mathf.Pow((2.3f + level + 1f) /3.3f , 2.7f) *150f ;
		int intCost = Mathf.CeilToInt(cost);
		intCost /= SKILL_MAX_LEVEL;
		intCost *= SKILL_MAX_LEVEL;
		return intCost;
	}
	/// <summary>
	/// sailorProp is a bonus in thousandths: the result is basicProp * (1000 + sailorProp) / 1000,
	/// truncated toward zero. Basic 200 with bonus 150 gives 230. A bonus of -1000 gives 0.
	/// </summary>
	public static int CalCabinProp(int basicProp, float sailorProp) {
		float fProp = sailorProp;
		fProp += 1000;
		fProp = basicProp * fProp / 1000;
		return (int)fProp;
	}
	/// <summary>
	/// Integer division truncates toward zero, so 25999 gives 2.
	/// </summary>
	public static long CalRobCoin(long robCoin) {
		return robCoin / 10000;
	}
	
	/// <summary>
	/// Slot 0 is an empty string, so an index of 0 means "no property". The order places hp before
	/// motion, unlike the name constants above.
	/// </summary>
	public static string[] BattleProps = new string[]{string.Empty,ATTACK_NAME,ARMOR_NAME,HP_NAME,MOTION_NAME,CRIT_NAME,TENACITY_NAME,DODGE_NAME,HIT_NAME};
	/// <summary>
	/// Returns the first case-sensitive match. An unknown name such as "hpMax" returns 0, the same
	/// as the empty entry. Because slot 0 is empty, a null name also returns 0.
	/// </summary>
	public static int GetBattlePropsIndex(string name) {
		for(int i =0;i < BattleProps.Length;i ++) {
			if(BattleProps[i].Equals(name)) {
				return i;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Builds a prefix + id + ".json" path, e.g. "42" yields "BudoLog/42.json".
	/// </summary>
	public static string GetBudoLogFileName(string logId) {
		return string.Format(BUDO_LOG_PATH,GetBudoLogPath(logId));
	}
	public static string GetBudoLogPath(string logId) {
		return BUBO_LOG_PATH_PREFIX + logId;
	}
	/// <summary>
	/// Uses the same scheme as the Budo log, e.g. "42" yields "GVGLog/42.json".
	/// </summary>
	public static string GetGVGLogFileName(string logId) {
		return string.Format(GVG_LOG_PATH,GetGVGLogPath(logId));
	}
	public static string GetGVGLogPath(string logId) {
		return GVG_LOG_PATH_PREFIX + logId;
	}
	public static string fishDataRecheckValue_;
	public static string GetHashMsgPath(string userId) {

		return (HASH_MSG_PATH_PREFIX+ "_" + userId);
	}
	public static string GetMD5MsgPath(string userId) {

		return (MD5_MSG_PATH_PREFIX+ "_" + userId);
	}
	/// <summary>
	/// Joins the prefix, user id and scene with underscores, e.g. user "u1", scene 3 gives
	/// "FishMsg_u1_3". The hash, MD5 and maze paths omit the scene part.
	/// </summary>
	public static string GetFishLogPath(string userId, int sceneId) {
		
		return (FISH_MSG_PATH_PREFIX+ "_" + userId + "_" + sceneId);
	}
	public static string GetMazeLogPath(string userId) {
		return (MAZE_MSG_PATH_PREFIX + "_" +userId );
	}
	/// <summary>
	/// Key builders like this one only concatenate strings, e.g. "7" gives "cabin_7_name". The id
	/// is not checked.
	/// </summary>
	public static string GetCabinLocalId(string id) {
		return "cabin_" + id + "_name";
	}
	
	public static string GetCabinLocalType(string id) {
		return "cabin_" + id + "_type";
	}
	
	public static string GetCabinLocalDesc(string id) {
		return "cabin_" + id + "_desc";
	}
	
	public static string GetSailorLocalVerb(string id) {
		return "sailor_" + id + "_verb";
	}
	public static string GetBasicLocal(string id) {
		return "basic_" + id;
	}
	public static string GetSailorLocalName(string id) {
		return "sailor_" + id + "_name";
	}
	public static string GetEquLocalType(string type) {
		
		return "equ_" + type + "_name";
	}
	
	public static string GetArenaInfoLocalId(string id) {
		return "arena_" + id + "_info";
	}
	
	public static string GetBattlePropLocalName(string id) {
		return "user_attr_" + id;
	}
	
	public static string GetBattlePropLocalShortName(string id) {
		return "user_attr_shortcut_" + id;
	}
	
	public static string GetDialogLocalName(string id) {
		return ("dialog_" + id);
	}
	public static string GetSailorStarPrefab(int star) {
		return string.Format(SAILOR_STAR_PREFAB ,star);
	}
	/// <summary>
	/// Formats the same prefab path as GetSailorStarPrefab, so rob and sailor stars load the same
	/// resource, e.g. 3 gives "GUI/Sailor/SailorStar3".
	/// </summary>
	public static string GetRobStarPrefab(int star) {
		return string.Format(SAILOR_STAR_PREFAB,star);
	}
	
	public static string GetSuitName(int id) {
		return "suit_" + id + "_name";
	}
	
	public static string GetSuitDesc(int id) {
		return "suit_" + id + "_desc";
	}
	
	public static string GetSuitAddRateIntro(int id) {
		return ("suit_" + id + "_rate");
	}
	public static string GetShipClothDesc(int id) {
		return ("cloth_" + id + "_desc");
	}
	public static string GetShipClothName(int id) {
		return ("cloth_" + id + "_name");
	}
	public static string GetChapterName(int id) {
		return "chapter_" + id + "_name";
	}

	public static string GetStoryName(int id) {
		return "story_" + id + "_name";
	}

	public static string GetSceneName(int id) {
		return "fish_scene_" + id + "_name";
	}

	public static string GetSceneIntro(int id) {
		return ("fish_scene_" + id + "_intro");
	}
	public static string GetSceneImage(int id) {
		return ("scene_" + id);
	}
	public static string GetEliteStoryName(int id) {
		return "elite_story_" + id + "_name";
	}

	public static string GetSignName(int id) {
		return "sign_" + id + "_name";
	}

	public static string GetStarName(int id) {
		return "star_" + id + "_name";
	}
	/// <summary>
	/// A story id is chapter * 100 + index. For 305, CalChapter gives 3, CalChapterId gives 300 and
	/// CalStoryIndex gives 5.
	/// </summary>
	public static int CalChapterId(int storyId) {
		return CalChapter(storyId) * 100;
	}
	public static int CalStoryIndex(int storyId) {
		return storyId % 100;
	}
	public static int CalChapter(int storyId) {
		int chapterId = storyId / 100;
		return chapterId;
	}
	/// <summary>
	/// Takes a chapter id, not a chapter number. 300 gives the zero-based index 2, so chapter
	/// numbers start at 1.
	/// </summary>
	public static int CalChapterIndex(int chapterId) {
		int chapterId1 = chapterId / 100;
		return chapterId1 - 1;
	}
	/// <summary>
	/// Expects a chapter id that is already multiplied by 100: (300, 5) gives 305. Passing the
	/// chapter number 3 would give 8.
	/// </summary>
	public static int CalStoryId(int chapterId, int storyIndex) {
		return chapterId + storyIndex;
	}
	/// <summary>
	/// Star ids mirror the story scheme, with signs in place of chapters. FIRST_STAR_ID 101 is sign
	/// 1, index 1, and CalSignId(101) gives 100.
	/// </summary>
	public static int CalSignId(int starId) {
		return CalSign(starId) * 100;
	}
	public static int CalStarIndex(int starId) {
		return starId % 100;
	}
	public static int CalSign(int starId) {
		int signId = starId / 100;
		return signId;
	}
	/// <summary>
	/// Like CalChapterIndex, this takes a sign id: 200 gives index 1.
	/// </summary>
	public static int CalSignIndex(int signId) {
		int chapterId1 = signId / 100;
		return chapterId1 - 1;
	}
	/// <summary>
	/// Like CalStoryId, the sign argument must already be a multiple of 100: (100, 1) gives 101.
	/// </summary>
	public static int CalStarId(int signId, int starIndex) {
		return signId + starIndex;

	}

	public static string GetAstrologyName(int astrologyId) {
		return "astrology_" + astrologyId + "_name";
	}

	public static string GetStarDesc(int starId) {
		return "star_" + starId + "_desc";
	}
	
	public static string GetArtifactName(int id) {
		return "artifact_" + id + "_name";
	}
	
	public static string GetArtifactDesc(int id) {
		return "artifact_" + id + "_desc";
	}
	
	/// <summary>
	/// Unlike the other key builders, this key has no trailing suffix: nobility 2 gives
	/// "position_index_2".
	/// </summary>
	public static string GetArtifactNobility(int nobility) {
		return "position_index_" + nobility;
	}
	
}
