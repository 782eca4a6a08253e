// Stand-in for the NGUI plug-in: a widget showing a whole texture through its material.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture
    {
        get { return material_ != null ? material_.mainTexture : null; }
        set
        {
            if (material_ == null)
            {
                material_ = new Material((Shader)null);
            }
            material_.mainTexture = value;
        }
    }
}
