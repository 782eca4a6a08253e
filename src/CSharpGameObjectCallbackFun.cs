/*
 * Wraps a GoDelegate so it can be passed anywhere a GameObjectCallbackFun is expected.
 */
using UnityEngine;

using static SystemDelegate;

public class CSharpGameObjectCallbackFun : GameObjectCallbackFun {
	
	private GoDelegate goDelegate_;
	public CSharpGameObjectCallbackFun(GoDelegate goDelegate)
    {
        goDelegate_ = goDelegate;
    }
	

    public override void Call(GameObject go)
    {
        // A null delegate makes Call a silent no-op.
        if (goDelegate_ != null)
        {
            goDelegate_(go);
        }
    }
	
}
