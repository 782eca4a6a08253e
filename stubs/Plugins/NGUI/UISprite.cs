// Stand-in for the NGUI plug-in: a widget showing one sprite of an atlas by name.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField]
    UIAtlas atlas_;
    [SerializeField]
    string spriteName_ = "";

    public UIAtlas atlas
    {
        get { return atlas_; }
        set { atlas_ = value; }
    }

    public string spriteName
    {
        get { return spriteName_; }
        set { spriteName_ = value ?? ""; }
    }

    public override Material material
    {
        get { return atlas_ != null ? atlas_.spriteMaterial : null; }
        set { }
    }

    public UIAtlas.Sprite GetAtlasSprite()
    {
        return atlas_ != null ? atlas_.GetSprite(spriteName_) : null;
    }

    // Sizes the sprite to its pixel size in the atlas.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UIAtlas.Sprite sprite = GetAtlasSprite();
        if (sprite != null)
        {
            Vector3 scale = transform.localScale;
            transform.localScale = new Vector3(Mathf.RoundToInt(sprite.outer.width), Mathf.RoundToInt(sprite.outer.height), scale.z);
        }
    }
}
