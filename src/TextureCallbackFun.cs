/*
 * Base callback that receives a texture; the default Call does nothing.
 */
using UnityEngine;

public class TextureCallbackFun
{
	public virtual void Call(Texture2D tex)
	{

	}
}
