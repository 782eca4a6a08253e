/*
 * NetCommand collects a short command code and a JSON field map. The map is filled with AddField
 * overloads or replaced wholesale by SetField. CSharpCallbackFun adapts a NetDelegate to
 * CallbackFun by forwarding the response JSON to it.
 */
using MiniJson;
using UnityEngine;


public class NetCommand
{
	public const short CABIN_BUILD_FINISHED = 21102;
	public const short CABIN_BUILD_SPEEDUP = 21103;
	public const short CABIN_REBUILD = 21105;
	public const short l_ADD_EXP_BY_EXPBOOK = 21203;
	public const short l_ENTER_DREAM_WORK = 21205;
	public const short l_RESET_DREAM_WORK = 21206;
	
	/// <summary>
	/// Nothing in this class assigns it, so it stays 0 unless a derived type sets it.
	/// </summary>
	protected short code_;
	protected JsonValue fieldMap_ = new JsonValue();
	
	public NetCommand(){}
	
	public void SetField(JsonValue fields)
	{
		// Replaces the whole map, so fields added before this call are discarded.
		fieldMap_ = fields;
	}

	public void AddField(string key, int value)
	{
		
		fieldMap_.Add(key, value);
	}
	public void AddField(string key, long value)
	{
		
		fieldMap_.Add(key, value);
	}

	public void AddField(string key, string value)
	{
		fieldMap_.Add(key, value);
	}
	public void AddField(string key, JsonValue value)
	{
		fieldMap_.Add(key, value);
	}

	public short GetCommandCode()
	{
		return code_;
	}
}
public class CSharpCallbackFun:CallbackFun
	{
		
		SystemDelegate.NetDelegate netDelegate_;
		
		public CSharpCallbackFun(SystemDelegate.NetDelegate netDelegate)
		{
			netDelegate_=netDelegate;
		}
		
		public override void Call (JsonValue json)
		{
			Debug.Log("call json net");
			// The log line prints on every call. A null delegate is skipped without error.
			if(netDelegate_!=null)netDelegate_(json);
		}
	}
