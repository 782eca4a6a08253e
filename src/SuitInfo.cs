/*
 * Stores a suit's id plus its mesh and logo ids and colors. It is loaded from JSON, copied field
 * by field, and written back under the same keys Init reads.
 */
using UnityEngine;
using MiniJson;

public class SuitInfo
{
    public int id_;
    public int meshId_;
    public int meshColor_;
    public int logoId_;
    public int logoColor_;

    public SuitInfo()
    {
    }

    public void Init(JsonValue json)
    {
        // A missing or JSON-null record only sets id_ to the default suit; the mesh, logo and
        // color fields keep their current values.
        if (null == json || json.IsNull())
        {
            SetupData();
            return;
        }
        // Falls back to DEFAULT_SUIT_ID when the id key is absent.
        this.id_ = MiniJson.JsonUtility.GetInt(json, "id", GlobalConfig.DEFAULT_SUIT_ID);
        this.meshId_ = json.Get("mesh").GetInt();
        this.logoId_ = json.Get("logo").GetInt();
        meshColor_ = json.Get("meshColor").GetInt();
        logoColor_ = json.Get("logoColor").GetInt();
    }

    public void SetupData()
    {
        id_ = GlobalConfig.DEFAULT_SUIT_ID;
    }

    public SuitInfo Copy()
    {
        return new SuitInfo()
        {
            id_ = this.id_,
            meshId_ = this.meshId_,
            meshColor_ = this.meshColor_,
            logoId_ = this.logoId_,
            logoColor_ = this.logoColor_
        };
    }

    public JsonValue ToJson()
    {
        JsonValue json = new JsonValue();
        json.Add("id", this.id_);
        json.Add("mesh", this.meshId_);
        json.Add("logo", this.logoId_);
        json.Add("meshColor", this.meshColor_);
        json.Add("logoColor", this.logoColor_);
        return json;
    }

}
