/*
 * Wraps a TexDelegate so it can be passed anywhere a TextureCallbackFun is expected.
 */
using UnityEngine;

using static SystemDelegate;

public class CSharpTextureCallbackFun : TextureCallbackFun {
	private TexDelegate texDelegate_;
	public CSharpTextureCallbackFun(TexDelegate texDelegate)
    {
        texDelegate_ = texDelegate;
		
    }

    public override void Call(Texture2D tex)
    {
        // With a null delegate, the texture is silently dropped.
        if (texDelegate_ != null)
        {
            texDelegate_(tex);
        }
    }
	
}
