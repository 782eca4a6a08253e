// Stand-in for the NGUI plug-in: a sprite atlas, a list of named sprites over one material.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [Serializable]
    public class Sprite
    {
        public string name = "";
        public Rect outer = new Rect(0f, 0f, 1f, 1f);
        public Rect inner = new Rect(0f, 0f, 1f, 1f);
    }

    [SerializeField]
    Material material_;
    [SerializeField]
    List<Sprite> sprites_ = new List<Sprite>();

    public Material spriteMaterial
    {
        get { return material_; }
        set { material_ = value; }
    }

    public List<Sprite> spriteList
    {
        get { return sprites_; }
        set { sprites_ = value; }
    }

    /// <summary>
    /// This stub searches only its own list, while NGUI first hands the lookup to a replacement
    /// atlas when one is set.
    /// </summary>
    public Sprite GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        foreach (Sprite s in sprites_)
        {
            if (s.name == name)
            {
                return s;
            }
        }
        return null;
    }
}
