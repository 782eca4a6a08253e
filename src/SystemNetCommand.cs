using MiniJson;
using UnityEngine;


public class NetCommand
{
	
	/// <summary>
	/// The base class never assigns this, so it stays 0 unless a subclass sets it.
	/// </summary>
	protected short code_;
	protected JsonValue fieldMap_ = new JsonValue();
	
	public NetCommand(){}
	
	public void SetField(JsonValue fields)
	{
		// This replaces the whole map and discards fields added before.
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
			// With no delegate, the call only logs.
			if(netDelegate_!=null)netDelegate_(json);
		}
	}
