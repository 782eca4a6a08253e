/*
 * Holds one society skill buff definition, read from JSON by InitJson and exposed through
 * read-only properties. Until InitJson runs, the numeric fields are 0 and name_ is null.
 */
using System;
using UnityEngine;
using MiniJson;

public class SocietySkillBuffConfig
{
    private int id_ = 0;
    private int duration_ = 0;
    private int source_ = 0;    // 1:按鈕 2:道具
    private string name_;
    private int iconId_;
    private int type_ = 0;   //0 個人 1 全体成員
    
    public SocietySkillBuffConfig()
    {
    }

    public void InitJson(JsonValue json)
    {
        // Six keys are read (id, duration, source, name, iconId and type), each into the field of
        // the same name.
        this.id_ = json.Get("id").GetInt();
        this.duration_ = json.Get("duration").GetInt();
        this.source_ = json.Get("source").GetInt();
        this.name_ = json.Get("name").GetString();
        this.iconId_ = json.Get("iconId").GetInt();
        this.type_ = json.Get("type").GetInt();
    }

    public int ID { get { return id_; } }
    public int Duration { get { return duration_; } }
    public int Source { get { return source_; } }
    public string Name { get { return name_; } }
    public int IconId { get { return iconId_; } }
    public int Type { get { return type_; } }
}
