/*
 * Base callback that takes a parsed JSON value; the default Call only logs a debug message.
 */
using UnityEngine;
using MiniJson;

public class CallbackFun
{
	public virtual void Call(JsonValue json)
	{
		Debug.Log("callback fun upper");
	}
}
