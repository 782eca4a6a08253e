/*
 * Base callback that receives a GameObject; the default Call does nothing.
 */
using UnityEngine;

public class GameObjectCallbackFun 
{
	public virtual void Call(GameObject go)
	{
	}
}
