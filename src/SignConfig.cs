/*
 * Holds one sign's data from a JSON entry: its id and name, its astrology id and name, its
 * position in the config file, and a map state of locked, fight or cleared.
 */
using UnityEngine;

public class SignConfig {

    public SignConfig() {
    }

    public void Init(MiniJson.JsonValue jsonData) 
    {

        // Each Init resets the state to locked; only SetFightType, SetLockType and SetClearedType
        // change it afterwards.
        this.type_ = DivineMapNodeType.locked;

        this.astrologyId_ = jsonData.Get("astrologyId").GetInt();
        this.astrologyName_ = jsonData.Get("astrologyName").GetString();

        this.signId_ = jsonData.Get("id").GetInt();
        this.signName_ = jsonData.Get("name").GetString();

    }

    /// <summary>
    /// DivineManager stores the entry's array position here before calling Init.
    /// </summary>
    public void SetIndex(int val) {
        this.index_ = val;
    }

    public int GetIndex() {
        return this.index_;
    }

    public int GetAstrologyId()
    {
        return astrologyId_;
    }

    public string GetAstrologyName()
    {
        return astrologyName_;
    }

    public int GetSignId()
    {
        return signId_;
    }

    public string GetSignName()
    {
        return signName_;
    }

    public void SetFightType() {
        this.type_ = DivineMapNodeType.fight;
    }

    public void SetLockType() 
    {
        this.type_ = DivineMapNodeType.locked;
    }

    public void SetClearedType() 
    {
        this.type_ = DivineMapNodeType.cleared;
    }

    public bool IsFight()
    {
        return DivineMapNodeType.fight == this.type_;
    }

    public bool IsLock() 
    {
        return DivineMapNodeType.locked == this.type_;
    }

    public bool IsCleared() 
    {
        return DivineMapNodeType.cleared == this.type_;
    }

    private int index_;

    private DivineMapNodeType type_;

    private int astrologyId_;
    private string astrologyName_;

    private int signId_;
    private string signName_;
}
