/*
 * Assigns a fixed integer to each page key, from a zero key up to 61. The numbering has gaps, and
 * no value other than zero is shared.
 */
using UnityEngine;

public enum WidgetHelperKey
{
	/// <summary>
	/// NULL_KEY and NONE are both 0, so they compare equal, and turning 0 back into a name may give
	/// either one.
	/// </summary>
	NULL_KEY				= 0,
	NONE					= 0,
	PAGE_PRISON      = 1,  // 监狱
    PAGE_BAR         = 2,  // 酒吧
    PAGE_TASK        = 3,  // 任务
    PAGE_SKILL       = 4,  // 技能
    PAGE_SAILOR      = 5,  // 海员
    PAGE_ARENA       = 6,  // 竞技
    PAGE_SUIT        = 7,  // 套装
    PAGE_TRANSCRIPT  = 8,  // 副本
    PAGE_USER_INFO   = 9,  // 用户
    PAGE_SAILOR_TOKEN = 10,  // 图鉴总界面 
    PAGE_SAILOR_ILLUSTRATED = 11,//图鉴层级界面

    PAGE_ROB = 12,
    PAGE_FISH = 13,
    PAGE_FRIEND = 14,
    PAGE_ARMAMENT = 15,
    PAGE_STORE = 16,
    PAGE_SLOT = 17,
    PAGE_TREASURE = 18,

    /// <summary>
    /// The values 19, 23, 24, 32 to 34, 38, 39 and 44 are unassigned. Casting any int from 0 to 61
    /// can therefore give a value with no named member.
    /// </summary>
    PAGE_MILITARY = 20,
    PAGE_MILITARY_INSET = 21,
    PAGE_MILITARY_COMP = 22,

    PAGE_SAILOR_LIST = 25,
    PAGE_SAILOR_LVUP = 26,
    PAGE_SAILOR_SKILL = 27,
    PAGE_SAILOR_TRAIN = 28,
    PAGE_SAILOR_IDEAL = 29,

    PAGE_STORY_NOR = 30,
    PAGE_STORY_ELITE = 31,

    PAGE_BUSINESS = 35,

    PAGE_SOCIAL = 36,
    PAGE_OCCUPY = 37,
	
    PAGE_SOCIETY_CREATE	         = 40,	//建立公会
    PAGE_SOCIETY_MY = 41,	//公会本部
    PAGE_SOCIETY_TERRITORY = 42,	//领地
    PAGE_SOCIETY_LOGO = 43,	//选择公会徽章
    PAGE_ROB_LOG = 45,

    PAGE_DOCK = 46,
	
    PAGE_PET = 47,
	PAGE_DIVINE=48,
    PAGE_BUDO_INFO = 49,
    PAGE_BUDO_SIXTEEN = 50,
    PAGE_BUDO_LIVE = 51,
    PAGE_BUDO_MY_GMAE = 52,
    PAGE_BUDO_EXCHANGE = 53,
    PAGE_MAZE_KEY = 54,
    PAGE_METALLURY = 55,
    PAGE_GVG_INFO = 56,
    PAGE_GVG_LIVE = 57,
    PAGE_GVG_SOCIETY_GAME = 58,
	PAGE_ARTIFACT=59,
    PAGE_STAR = 60,
    PAGE_ENDLESSSEA = 61,
}
