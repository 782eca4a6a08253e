using UnityEngine;
using MiniJson;

// A request to the game's servers, sent by SocketManager.Send.
public class SocketNetCommand : NetCommand
{
	private MonoBehaviour owner_;
	private bool hasOwner_;
	private CallbackFun successCallback_;
	private CallbackFun failCallback_;
	private string host_;
	private int port_;
	private bool isAddGID_ = true;
	private bool isAddMac_ = true;
	private bool isUseSign_;
	private bool isBlock_ = true;
	private bool isDoGlobalHandle_ = true;
	private bool isConfigRequest_;
	private bool isDestroy_;

	public SocketNetCommand(short code, SystemDelegate.NetDelegate successDelegate)
		: this(null, code, Wrap(successDelegate), null)
	{
	}

	public SocketNetCommand(short code, SystemDelegate.NetDelegate successDelegate, SystemDelegate.NetDelegate failDelegate)
		: this(null, code, Wrap(successDelegate), Wrap(failDelegate))
	{
	}

	public SocketNetCommand(MonoBehaviour owner, short code, SystemDelegate.NetDelegate successDelegate)
		: this(owner, code, Wrap(successDelegate), null)
	{
	}

	public SocketNetCommand(MonoBehaviour owner, short code, SystemDelegate.NetDelegate successDelegate, SystemDelegate.NetDelegate failDelegate)
		: this(owner, code, Wrap(successDelegate), Wrap(failDelegate))
	{
	}

	public SocketNetCommand(MonoBehaviour owner, short code, CallbackFun successCallback)
		: this(owner, code, successCallback, null)
	{
	}

	public SocketNetCommand(MonoBehaviour owner, short code, CallbackFun successCallback, CallbackFun failCallback)
	{
		owner_ = owner;
		hasOwner_ = !ReferenceEquals(owner, null);
		code_ = code;
		successCallback_ = successCallback;
		failCallback_ = failCallback;
	}

	private static CallbackFun Wrap(SystemDelegate.NetDelegate netDelegate)
	{
		return netDelegate == null ? null : new CSharpCallbackFun(netDelegate);
	}

	// Sent to this address instead of the game server (the login balancer's requests).
	public void SetHost(string host)
	{
		host_ = host;
	}

	public void SetPort(int port)
	{
		port_ = port;
	}

	public void UnAddGID()
	{
		isAddGID_ = false;
	}

	public void UnAddMac()
	{
		isAddMac_ = false;
	}

	public void UseSign()
	{
		isUseSign_ = true;
	}

	// A blocking request (the default) masks the screen until it is answered.
	public void SetIsBlock(bool isBlock)
	{
		isBlock_ = isBlock;
	}

	// Off: a failure goes to the fail callback only, without the global error tip.
	public void SetDoGlobalHandle(bool isDoGlobalHandle)
	{
		isDoGlobalHandle_ = isDoGlobalHandle;
	}

	public void SetIsConfigRequest(bool isConfigRequest)
	{
		isConfigRequest_ = isConfigRequest;
	}

	// Set when whoever waits for the reply goes away: the reply then calls nothing.
	public void SetDestroy(bool isDestroy)
	{
		isDestroy_ = isDestroy;
	}

	public JsonValue GetFields()
	{
		return fieldMap_;
	}

	public string GetHost()
	{
		return host_;
	}

	public int GetPort()
	{
		return port_;
	}

	public bool IsAddGID()
	{
		return isAddGID_;
	}

	public bool IsAddMac()
	{
		return isAddMac_;
	}

	public bool IsUseSign()
	{
		return isUseSign_;
	}

	public bool IsBlock()
	{
		return isBlock_;
	}

	public bool IsDoGlobalHandle()
	{
		return isDoGlobalHandle_;
	}

	// True after SetDestroy(true), or once the owner the command was made with is destroyed.
	public bool IsDestroy()
	{
		return isDestroy_ || (hasOwner_ && owner_ == null);
	}

	public CallbackFun GetSuccessCallback()
	{
		return successCallback_;
	}

	public CallbackFun GetFailCallback()
	{
		return failCallback_;
	}
}
