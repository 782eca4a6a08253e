/*
 * Keeps a bounded history of society log entries as raw JSON objects and turns each entry into one
 * localized line of text. Load appends the entries of a "logs" array to a queue of at most 100.
 * SaveLogs writes the queue back in the same array order it was read in. GetDesc picks a language
 * template by the entry's "type" and fills it with the fields that type carries. The queue is the
 * only state, and GetLogs hands out the queue itself, so callers see and can change the stored
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MiniJson;
using UnityEngine;

/// <summary>
/// 公会日志信息
/// </summary>

//日志类型
public class SocietyLogInfo
{
    //加入公会
    public const int JOINLOGTYPE = 1;
    //退出公会
    public const int QUITLOGTYPE = 2;
    //攻占
    public const int CAPTURELOGTYPE = 3;
    //掠夺
    public const int PLUNDERLOGTYPE = 4;
    //踢玩家
    public const int KICKLOGTYPE = 5;
    //升级
    public const int UPGRADELOGTYPE = 6;
    //降级
    public const int DEMOTIONLOGTYPE = 7;
    //公会技能升级
    public const int SOCIETYSKILL = 8;
    //会长转让
    public const int SOCIETYOWERTRANFER = 9;
    
    //最大日志个数
    private const int maxCount = 100;
	//日志信息队列
    private Queue<JsonValue> logQueue_ = new Queue<JsonValue>();
    //加载Json数据到日志信息
    public void Load(JsonValue jsonData)
	{
        // Reads the array from its last element to its first, so index 0 is enqueued last and sits
        // at the back. With ["A","B","C"] the queue holds C, B, A from front to back. The queue is
        // not cleared first, so a second Load adds to what is already stored.
        JsonValue jsonArray = jsonData.Get("logs");
        for (var i = jsonArray.GetLength() - 1; i >= 0; i--)
        {
            // Once 100 entries are held, the front entry is dropped before each new one goes in.
            // With 100 stored and 3 incoming, the three front entries are removed.
            if (maxCount - logQueue_.Count <= 0)
                logQueue_.Dequeue();
            logQueue_.Enqueue(jsonArray.Get(i));
		}
    }
    //获取所有日志信息
    public Queue<JsonValue> GetLogs()
	{
		// Returns the live queue, not a copy.
		return logQueue_;
	}
    //保存日志
    public JsonValue SaveLogs()
	{
		JsonValue dataJson = JsonValue.Object();
		JsonValue tempJson = JsonValue.Array();
		// CopyTo fills the array from front to back, and the loop walks it backwards, undoing the
		// reversal done in Load. Queue C, B, A becomes array [C,B,A] and is added as A, B, C,
		// which is the original "logs" order. An empty queue gives an empty "logs" array.
		JsonValue[] tempArray = new JsonValue[logQueue_.Count];
		logQueue_.CopyTo(tempArray,0);
		for (var i = tempArray.Length - 1; i >= 0; i--)
		{
			JsonValue temp = tempArray[i];
			tempJson.Add(temp);
		}
		dataJson.Add("logs",tempJson);
		return dataJson;
	}
    //获取日志详情
    public string GetDesc(JsonValue jsonData)
	{
		// Every branch formats "createdAt" against the game's current time, then fills its own
		// template with its own argument list. A type outside 1 to 9 matches no case, so the
		// method returns an empty string.
		int logType = jsonData.Get("type").GetInt();
        string result = string.Empty;

        string time = string.Empty;
        string name = string.Empty;
        int fame = 0;
        string sname = string.Empty;
		switch(logType)
		{
            //加入公会
            case JOINLOGTYPE:
                {
                    time = TimeUtility.GetTimeInfoText(jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
                    name = jsonData.Get("name").GetString();
                    fame = jsonData.Get("fame").GetInt();
                    result = string.Format(LanguageManager.GetInstance().GetText("society_log_join_type_desc"), time, name, fame);
                    break;
                }
            //退出公会
            case QUITLOGTYPE:
                {
                    time = TimeUtility.GetTimeInfoText(jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
                    name = jsonData.Get("name").GetString();
                    fame = jsonData.Get("fame").GetInt();
                    result = string.Format(LanguageManager.GetInstance().GetText("society_log_quit_type_desc"), time, name, fame);
                    break;
                }
            //攻占
            case CAPTURELOGTYPE:
                {
                    // Joins the names with commas and no trailing comma. ["a","b","c"] gives
                    // "a,b,c", one name gives just that name, and an empty array leaves an empty
                    // string.
                    JsonValue captureNames = jsonData.Get("names");
                    string names = string.Empty;
                    for (int i = 0; i < captureNames.GetLength(); i++)
                    {
                        if (i == captureNames.GetLength() - 1)
                        {
                            names += captureNames.Get(i).GetString();
                        }
                        else
                        {
                            names = names + captureNames.Get(i).GetString() + ",";
                        }
                    }

                    time = TimeUtility.GetTimeInfoText(jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
                    int chapterId = jsonData.Get("chapterId").GetInt();
                    // The chapter id is mapped to a name key through GlobalConfig, and that key is
                    // then looked up as localized text.
                    string chapterName = GlobalConfig.GetChapterName(chapterId);
                    chapterName = LanguageManager.GetInstance().GetText(chapterName);
                    sname = jsonData.Get("tSocietyName").GetString();

                    result = string.Format(LanguageManager.GetInstance().GetText("society_log_capture_type_desc"), time, names, sname, chapterName);

                    break;
                }
            //掠夺
            case PLUNDERLOGTYPE:
                {
                    time = TimeUtility.GetTimeInfoText(jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
                    name = jsonData.Get("name").GetString();
                    string pName = jsonData.Get("pName").GetString();
                    sname = jsonData.Get("pSocietyName").GetString();

                    result = string.Format(LanguageManager.GetInstance().GetText("society_log_plunder_type_desc"), time, name, sname, pName);

                    break;
                }
            //踢玩家
            case KICKLOGTYPE:
                {
                    time = TimeUtility.GetTimeInfoText(jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
                    name = jsonData.Get("name").GetString();
                    string oName = jsonData.Get("oName").GetString();
                    fame = jsonData.Get("fame").GetInt();
                    // Arguments go in as time, oName, name, fame, so the template's second slot
                    // receives oName and the third receives name.
                    result = string.Format(LanguageManager.GetInstance().GetText("society_log_kick_type_desc"), time,oName, name, fame);
                    break;
                }
            //升级
            case UPGRADELOGTYPE:
                {
                    time = TimeUtility.GetTimeInfoText(jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
                    name = jsonData.Get("name").GetString();
                    // The second argument is the fixed localized text "society_my_owner_name", not
                    // a field of the entry. The demotion case does the same.
                    result = string.Format(LanguageManager.GetInstance().GetText("society_log_upgrade_type_desc"), time, LanguageManager.GetInstance().GetText("society_my_owner_name"), name);
                    break;
                }
             //降级
            case DEMOTIONLOGTYPE:
                {
                    time = TimeUtility.GetTimeInfoText(jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
                    name = jsonData.Get("name").GetString();
                    result = string.Format(LanguageManager.GetInstance().GetText("society_log_demotion_type_desc"), time, LanguageManager.GetInstance().GetText("society_my_owner_name"), name);
                    break;
                }

            //公会技能升级
            case SOCIETYSKILL:
				{
					time = TimeUtility.GetTimeInfoText(jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
					name = jsonData.Get("name").GetString();
					int leave = jsonData.Get("level").GetInt();
					// The level is appended with no separator, so a skill named "Attack" at level
					// 3 becomes "Attack3".
					string skillname  = SocietySkillManager.GetInstance().GetSkillNameById(jsonData.Get("buffId").GetInt()) + leave.ToString();
					string devote = jsonData.Get("devote").GetInt().ToString();
					result = string.Format(LanguageManager.GetInstance().GetText("society_log_society_skill"), time, name, skillname, devote);
                    break;
                } 
			//公会主人转让
			case SOCIETYOWERTRANFER :
				{
					time = TimeUtility.GetTimeInfoText(jsonData.Get("createdAt").GetLong(), GameManager.GetInstance().GetCurrentTime());
					// This type reads "oldName" and "newName" instead of "name".
					name = jsonData.Get("oldName").GetString();
					string nName = jsonData.Get("newName").GetString();
					result = string.Format(LanguageManager.GetInstance().GetText("society_log_society_owner_transfer"), time, name, nName);
					break;
				}
        }

        return result;
	}
}
