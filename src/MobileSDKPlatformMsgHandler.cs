/*
 * Receives string messages from the native mobile SDK, in methods named after the notifications,
 * and turns them into game actions. Payloads arrive as "key=value&key=value" text and are parsed
 * by ToJsonValue. Purchases take two paths: a store receipt is sent to the game server and then
 * confirmed, while an HTTP pay notification is posted to the verify server with limited retries.
 * After either succeeds, a coroutine chain polls the server every 15 seconds, ten times, and
 * updates the game clock from the reply. The object stays alive across scene loads.
 */
using System;
using UnityEngine;
using System.Collections;

using MiniJson;

public class MobileSDKPlatformMsgHandler : MonoBehaviour
{
	
	private const string ORDER_NO_FIELD = "orderNo";
	private const string ORDER_TOKEN_FIELD = "orderToken";
	private const string PACKAGE_NAME_FIELD = "packageName";
	private const string PRODUCT_ID_FIELD = "productId";
	private const string STORE_ORDER_NO_FIELD = "storeOrderNo";
	/// <summary>
	/// Key under which the verify-server URL rides inside the pay data; HttpPayStep reads it for
	/// the request URL and leaves it out of the form.
	/// </summary>
	private const string HOST_URL_FIELD = "host_url_field";
	
	/// <summary>
	/// Attempts allowed for the HTTP pay post; the fifth failure sends a timeout log instead of a
	/// retry dialog.
	/// </summary>
	private const int MAX_RETRY_HTTP_COUNT = 5;
	
	/// <summary>
	/// Polls still to send; shared by all GetBuyNotifyStep coroutines and reset to MAX_COUNT at
	/// each purchase.
	/// </summary>
	private int count_;
	
	private const int MAX_COUNT = 10;
	
	private const int TIME_STEP = 15;
	
	private const int LOG_TYPE_PAY_TIMEOUT = 1;
	
	private const int LOG_TYPE_PAY_LOG = 2;
	
	private const int RESULT_TYPE_SHARE = 1001;
	
	private const int RESULT_TYPE_INVITE_ALL = 1002;
	
	/// <summary>
	/// Failed HTTP pay attempts; reset only when a new kNdCPHttpPayNotification arrives, so retries
	/// started from the dialog keep counting.
	/// </summary>
	private int httpCount_ ;

	public void Awake()
	{
		// Keeps this receiver across scene loads so native messages still reach it.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}
	
	public void Start()
	{
	
	}
	
	public void Update()
	{
	
	}
	
	
	public void kNdCPDidResultNotification(string val)
	{
		NDMsgLog("[kNdCPDidResultNotification] : " + val);
		JsonValue jsonData = ToJsonValue(val);
		// An empty or unparseable payload is ignored.
		if(jsonData.IsNull()){
			return;
		}		
		HandleResultNotification(jsonData);
	}
	
	public void kNdCPInitDidFinishNotification(string val)
	{
		NDMsgLog("[kNdCPInitDidFinishNotification] : " + val);
		GamePlatform.GetInstance().SetInitSDK(true);
	}
	
	public void kNdCPLoginNotification(string val)
	{
		NDMsgLog("[kNdCPLoginNotification] : " + val);
		
		JsonValue jsonData = ToJsonValue(val);
		HTScene curScene = HTSceneManager.GetInstance().GetCurrentScene();	

		// With no login data, in LoadScene the login state is still set to LoginFinish; in other
		// scenes nothing happens.
		if(jsonData.IsNull())
		{
			if(curScene != null && curScene.GetName().Equals("LoadScene"))
			{
				LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);		
			}
			return;		
		}
		
		// Ucube accounts only record their user id as the third-party id; no binding or login
		// follows.
		if(AccountType.Ucube == jsonData.Get("accountType").GetInt())
		{
			GalrotraLoginManager.GetInstance().UpdateAccountThirdUinId(jsonData.Get("userId").GetString());
			return;
		}
		
		// A pending bind takes the account in any scene; a plain login happens only in LoadScene,
		// and elsewhere the message is dropped.
		if(GalrotraLoginManager.GetInstance().IsBindingAccount())
		{
			GalrotraLoginManager.GetInstance().BindingGalrotraAccount(jsonData.Get("userId").GetString(),   
				jsonData.Get("userName").GetString(), jsonData.Get("accountType").GetInt());
		}
		else 
		{
			if(curScene != null && curScene.GetName().Equals("LoadScene"))
			{
				GalrotraLoginManager.GetInstance().LoginGalrotraAccount(jsonData.Get("userId").GetString(),   
				jsonData.Get("userName").GetString(), jsonData.Get("accountType").GetInt());
			}
		}
		

	}
	
	public void kNdGetIAPKey(string val)
	{
		// Answers the SDK by calling its SetIapKey with the platform key, which GamePlatform
		// returns as an empty string.
		MobileAndroidSDK.Call("SetIapKey", GamePlatform.GetInstance().GetIapKey());
	}

	public void kNdCPBuyResultNotification(string val)
	{
		NDMsgLog("[kNdCPBuyResultNotification] : " + val);
		// Sends the receipt to the server, then starts ten polls; the confirm happens later in
		// RequestPayMarketSuccess.
		RequestPayMarket(ToJsonValue(val));
		count_ = MAX_COUNT;
		GetBuyNotifyCallback();
	}
	
	public void GetBuyNotifyCallback()
	{
		StartCoroutine(GetBuyNotifyStep());
	}
	
	/// <summary>
	/// Trace with count_ at 10: each step waits 15 seconds, sends one poll and starts the next step
	/// before decrementing, so polls go out at counts 10 down to 1; the step that sees 0 only
	/// decrements to -1. That is ten polls over about 150 seconds.
	/// </summary>
	public IEnumerator GetBuyNotifyStep()
	{
		yield return new WaitForSeconds(TIME_STEP);
		if(count_ > 0)
		{
			GetBuyNotifyCommand();
			GetBuyNotifyCallback();
		}
		count_--;
	}
	
	private void GetBuyNotifyCommand(){
		SocketNetCommand cmd = new SocketNetCommand(20001, GetBuyNotifyCommandSuccess);
		cmd.SetIsBlock(false);
		cmd.SetDoGlobalHandle(false);
		SocketManager.GetInstance().Send(cmd);
	}
	
	private void GetBuyNotifyCommandSuccess(JsonValue jsonData)
	{
		// Only a reply with a tc field moves the game clock.
		if(!jsonData.Get("tc").IsNull()){
			long time = jsonData.Get("tc").GetLong();
			GameManager.GetInstance().SetCurrentTime(time);
		}
	}
	
	public void kNdCPLeavePlatformNotification(string val)
	{
		NDMsgLog("[kNdCPLeavePlatformNotification] : " + val);
	}
	
	public void kNdCPSessionInvalidNotification(string val)
	{
		NDMsgLog("[kNdCPSessionInvalidNotification] : " + val);
		// An invalid session starts a fresh login through the SDK.
		GamePlatform.GetInstance().Login();
	}
	
	public void appVersionUpdateDidFinish(string val)
	{
		NDMsgLog("[appVersionUpdateDidFinish] : " + val);
	}
	
	private void RequestPayMarket(JsonValue jsonData)
	{
		// Copies the five receipt fields from the parsed payload into command 305, addressed to
		// the host and port from GetSlbProp.
		SocketNetCommand cmd = new SocketNetCommand(305, RequestPayMarketSuccess);
        cmd.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        cmd.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
		cmd.AddField(ORDER_NO_FIELD, jsonData.Get(ORDER_NO_FIELD).GetString());
        cmd.AddField(ORDER_TOKEN_FIELD, jsonData.Get(ORDER_TOKEN_FIELD).GetString());
		cmd.AddField(PACKAGE_NAME_FIELD, jsonData.Get(PACKAGE_NAME_FIELD).GetString());
        cmd.AddField(PRODUCT_ID_FIELD, jsonData.Get(PRODUCT_ID_FIELD).GetString());
		cmd.AddField(STORE_ORDER_NO_FIELD, jsonData.Get(STORE_ORDER_NO_FIELD).GetString());
		SocketManager.GetInstance().Send(cmd);
	}
	
	private void RequestPayMarketSuccess(JsonValue jsonData)
	{
		// Garvofen confirms with that SDK's metadata for the iap id as the extra argument; other
		// platforms pass an empty string. The price is read as float and widened to double.
		if(GamePlatform.GetInstance().IsGarvofenPlatform())
		{
			GamePlatform.GetInstance().PayConfirm(jsonData.Get("iapId").GetString(), jsonData.Get("price").GetFloat(), GarvofenSDK.GetInstance().GetMetaData(jsonData.Get("iapId").GetString())); 
		}
		else
		{
			GamePlatform.GetInstance().PayConfirm(jsonData.Get("iapId").GetString(), jsonData.Get("price").GetFloat(),string.Empty); 
		}
	}
	
	public void NDMsgLog(string val) { Debug.Log ("[NDMsgHandler] Rec : " + val); }
	
	public JsonValue ToJsonValue(string val) 
	{
		// Example: "orderNo=A1&price=6" gives an object with orderNo "A1" and price "6", all
		// values strings. A pair without '=' throws inside the loop and the catch returns
		// JsonNull, dropping pairs already read; in "a=b=c" only "b" is kept.
		JsonValue jsonData = JsonNull.GetInstance();
		if(string.IsNullOrEmpty(val)){
			return jsonData;
		}
		try{
			JsonValue data = JsonValue.Object();
			string[] keyPairs = val.Split('&');
			for(int i = 0; i < keyPairs.Length; i++)
			{
				string[] keyPair = keyPairs[i].Split('=');
				data.Add(keyPair[0], keyPair[1]);
			}
			jsonData = data;
		}catch(Exception e){
			Debug.Log("Exception" + e.ToString());
		}
		return jsonData;
	}

    public void kNdCPHttpPayNotification(string val)
    {
        NDMsgLog("[kNdCPHttpPayNotification] : " + val);
        NDMsgLog("[VerifyServer] : " + GamePlatform.GetInstance().GetVerifyServer());
        
        httpCount_ = 0;
        JsonValue jsonData = ToJsonValue(val);
        // The verify URL is stored in the data itself so each retry through HttpPayCallback
        // carries the same target.
        jsonData.Add(HOST_URL_FIELD, GamePlatform.GetInstance().GetVerifyServer());
		
		
        HttpPayCallback(jsonData);
    }
    
    public void HttpPayCallback(JsonValue jsonData)
    {
    	StartCoroutine(HttpPayStep(jsonData));
    }


    public IEnumerator HttpPayStep(JsonValue jsonData)
    {
    	// Each attempt first sends a pay log with the full data, then posts every other field as a
    	// form to the verify server.
    	SendErrorLog(jsonData, LOG_TYPE_PAY_LOG);
    	WWWForm form = new WWWForm();
        try{
	        foreach (string keyItem in jsonData.GetKeys())
	        {
	        	if(keyItem.Equals(HOST_URL_FIELD)){
	        		continue;
	        	}
	        	JsonValue itemValue = jsonData.Get(keyItem);
	            form.AddField(keyItem, itemValue.GetString());
	        }	        
        }catch (Exception err){
        	Debug.Log(err.ToString());
        }
        WWW getData = new WWW(jsonData.Get(HOST_URL_FIELD).GetString(), form);
        yield return getData;
        // Retry trace: the first failure sets httpCount_ to 1 and the dialog shows 5 - 1 - 1 = 3;
        // the fourth shows 0; the fifth reaches 5, opens no dialog and sends the timeout log. The
        // dialog is handed HttpPayCallback and this data to start another attempt.
        if(getData.error != null)
        {
        	Debug.Log(getData.error);
        	httpCount_ ++;
        	if(httpCount_ < MAX_RETRY_HTTP_COUNT)
        	{
        		UIJSONConfirmController.Create( jsonData
                                                , new SystemDelegate.NetDelegate (HttpPayCallback)
                                                , null
                                                , string.Format(LanguageManager.GetInstance().GetText("dialog_shop_http_pay_retry_notify"), MAX_RETRY_HTTP_COUNT - httpCount_ - 1));
        	}else{
        		SendErrorLog(jsonData, LOG_TYPE_PAY_TIMEOUT);
        	}
        	Debug.Log("fail to send to velnevia");
        	
        }else{        	
        	Debug.Log("send to velnevia successfully: " + getData.text);
        	JsonValue resultData = MiniJson.JsonUtility.ToObject(getData.text);
        	// Success needs ret equal to 0; any other code, or a body that is not JSON, ends the
        	// attempt with no retry and no further log.
        	if(resultData != null && !resultData.IsNull()){
        		int code = resultData.Get("ret").GetInt();
        		if(code == 0)
        		{
        			// Confirms with itemId and price from the original payload, then starts the
        			// same ten polls as the store path.
        			PayConfirm(jsonData);
					count_ = MAX_COUNT;
					GetBuyNotifyCallback();
					Debug.Log("pay successfully!");
        		}
        	}
        	
        }
    }
    
    private void SendErrorLog(JsonValue jsonData, int logType)
    {
    	// Sends command 306 with login id, user id, last area id and store id as custom
    	// parameters, and the whole data serialized as content.
    	SocketNetCommand cmd = new SocketNetCommand(306, SendErrorLogSuccess);
    	cmd.SetIsBlock(false);
        cmd.SetDoGlobalHandle(false);
        cmd.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
        cmd.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
        cmd.UnAddGID();
        cmd.AddField("cusParam1", SessionManager.GetInstance().GetLoginId().ToString());
        cmd.AddField("cusParam2", PlayerInfo.GetInstance().GetUserId().ToString());
        cmd.AddField("cusParam3", SessionManager.GetInstance().GetLastAreaId().ToString());
        cmd.AddField("cusParam4", GamePlatform.GetInstance().GetStoreId());
        cmd.AddField("logType", logType);
        cmd.AddField("content", JsonUtility.ToStringForJS(jsonData));
        SocketManager.GetInstance().Send(cmd);
    }
    
    private void SendErrorLogSuccess(JsonValue jsonData)
    {

    }
    
    private void PayConfirm(JsonValue jsonData){
    	// A failure reading or confirming is only logged, so the polling started after this call
    	// in HttpPayStep still runs.
    	try{
    		string itemId = jsonData.Get("itemId").GetString();
        	double price = jsonData.Get("price").GetDouble();
        	GamePlatform.GetInstance().PayConfirm(itemId, price, string.Empty);
    	}catch(Exception e){
    		Debug.Log("PayConfirm Error: " + e.ToString());
    	}      
    }
    
    private void HandleResultNotification(JsonValue jsonData)
    {
    	// Only share (1001) and invite-all (1002) results show a tip; a result above 0 picks the
    	// success text, anything else the failure text. Other types are ignored.
    	int type = jsonData.Get("type").GetInt();
    	switch(type){
    	case RESULT_TYPE_SHARE:
    		if(jsonData.Get("result").GetInt() > 0)
    		{
    			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_sharing_success_notify"));
    		}else{
    			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_sharing_fail_notify"));
    		}
    		break;
    	case RESULT_TYPE_INVITE_ALL:
    		if(jsonData.Get("result").GetInt() > 0)
    		{
    			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_invite_friends_success_notify"));
    		}else{
    			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_social_invite_friends_fail_notify"));
    		}
    		break;
    	default:
    		break;
    	}
    }
	
	

	
}
