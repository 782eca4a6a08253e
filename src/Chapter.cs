/*
 * Chapter is a map node read from JSON that adds a chapter id and a localization key for its name.
 * It derives resource names from these: a node label from the inherited index, a map sprite name
 * from the id, and an atlas path shared by a block of six chapter ids.
 */
using MiniJson;

/// <summary>
/// 关卡类
/// </summary>
public class Chapter : MapNode
{
    private int chapterId_;        // 关卡编号

    private string name_;          // 关卡名字

    private const int CHAPTER_GROUP_COUNT = 6;//一个章的集合有6关
    private const int CHAPTER_INTERVAL = 100;//章和章之间间隔100关




    public override void Init(JsonValue jsonData)
    {
        base.Init(jsonData);
        SetChapterId(jsonData.Get("chapterId").GetInt());
        name_ = jsonData.Get("name").GetString();
    }

    public void SetChapterId(int val)
    {
        chapterId_ = val;
    }

    public int GetChapterId()
    {
        return chapterId_;
    }

    public string GetNodeName()
    {
        // index_ comes from MapNode; adding 1 makes the label 1-based, so index 0 gives
        // "chapter_name_1".
        return "chapter_name_" + (index_ + 1);
    }

    public string GetMapSpriteName()
    {
        return "map_" + chapterId_;
    }

    public string GetMapAtlasPath()
    {
        // Integer division snaps the id to the first id of its block. For example, id 705 gives
        // (605/6)/100 = 1, then 1*600+100 = 700, so ids 700 to 1299 share
        // "Atlas/StoryMap700Atlas", while ids 100 to 699 map to 100.
        int chapter = (chapterId_ - CHAPTER_INTERVAL) / CHAPTER_GROUP_COUNT / CHAPTER_INTERVAL;
        chapter = chapter * CHAPTER_INTERVAL * CHAPTER_GROUP_COUNT + CHAPTER_INTERVAL;
        return "Atlas/StoryMap" + (chapter) + "Atlas";
    }

    public string GetLocalName()
    {
        return LanguageManager.GetInstance().GetText(name_);
    }
}
