/*
 * Fronts the game's platform settings and native SDK as a scene singleton. Awake stores the
 * instance and runs Init, which subscribes to two global config events, reads PlatformMetaData
 * (and, in debug mode, a replacement bundle from the writable path), then builds one ISDKPlatform
 * chosen by platform type. Most public methods pass straight through either to the metadata object
 * held in curMetaData_ or to that SDK object, so Init must run before any of them. When the config
 * events fire, the verify and push URLs are read under keys built from the platform, channel and
 * test-server flag.
 */
using System.Collections;
using MiniJson;
using UnityEngine;

public class GamePlatform : MonoBehaviour
{
	/// <summary>
	/// File name of the asset bundle that DelayInit reads from the writable path to replace the
	/// built-in metadata.
	/// </summary>
	private const string METADATA_CUSTOM_PATH = "globalSetting.unity3d";
	
	/// <summary>
	/// Store value reported by GetStoreId and GetStoreValue; only play is ever returned.
	/// </summary>
	protected enum Store
	{
		third = 0,
        ios,		
		play         
	}
	
	/// <summary>
	/// Set by the latest Awake; GetInstance returns null before any Awake has run.
	/// </summary>
	static private GamePlatform instance_;
	private ISDKPlatform sdkPlatform_;
	
	/// <summary>
	/// Host chosen by PlatformMetaData.GetSlbProp, copied here at Init and again after a debug
	/// bundle loads, so it does not follow later changes to isTestServer or the host indices.
	/// </summary>
	public HostProp curSlbHost_;
	public PlatformMetaData curMetaData_;
	
	/// <summary>
	/// Integer copy of the metadata's ChannelType, refreshed at the end of Init and again at the
	/// end of DelayInit.
	/// </summary>
	public int channelType;
	
	private string verifyServer_;
	private string pushUrl_;	
	
	
	public void Awake()
	{
		// A second instance only logs an error; it still replaces the stored instance and runs
		// Init again.
		if (instance_)
		{
			Debug.LogError("Constructor twice!!!");
		}
		instance_ = this;
		instance_.Init();
	}
	
	static public GamePlatform GetInstance()
	{
		return instance_;
	}
	
	
	/// <summary>
	/// Coroutine started by Init only in debug mode. It loads the bundle from a file URL; on
	/// success its main asset is instantiated, replaces curMetaData_, and the host and develop-mode
	/// flag are re-read from it. On a load error the metadata set in Init stays in place.
	/// </summary>
	IEnumerator DelayInit(){
		WWW www = new WWW("file://" + HTUtility.GetWritablePath(METADATA_CUSTOM_PATH));
		yield return www;
		Debug.Log("error is " +  www.error);
		if(string.IsNullOrEmpty(www.error)){
			www.assetBundle.LoadAll();
			curMetaData_ = Instantiate(www.assetBundle.mainAsset)as PlatformMetaData;
			curSlbHost_ = curMetaData_.GetSlbProp();
			curMetaData_.isDebugMode = true;
			SystemConstant.DEVELOP_MODE = curMetaData_.isDebugMode;
		}
		channelType = (int)GetChannelType();
	}
	
	
	public void Init()
	{
		// The handlers read curMetaData_ through GetChannelType and IsVelneViaPlatform, so these
		// events must arrive after Init has set it.
		EventNotificationCenter.GetInstance().AddListener<JsonValue>("global_config_init_event", InitVerifyServer);
		EventNotificationCenter.GetInstance().AddListener<JsonValue>("global_config_init_push_event", InitPushUrl);
		curMetaData_ = PlatformMetaData.Instance;
		curSlbHost_ = curMetaData_.GetSlbProp();
		SystemConstant.DEVELOP_MODE = curMetaData_.isDebugMode;
		// The bundle load is asynchronous, so until DelayInit finishes every getter still sees the
		// Resources metadata.
		if (PlatformMetaData.Instance.isDebugMode){
			StartCoroutine(DelayInit());
		}
		channelType = (int)GetChannelType();
		
		
	   MobileSDK.Init();
		Debug.Log("[GamePlatform] Android");
		// The SDK is picked from the platform type alone; anything that is not Garvofen gets the
		// VelneVia SDK.
		if(IsGarvofenPlatform()){
			sdkPlatform_ = new GarvofenAndroidPlatform();
		}else{
			sdkPlatform_ = new VelneViaAndroidSDKPlatform();
		}
		// sdkPlatform_ is assigned only here, so the SDK pass-throughs below depend on Init having
		// run; Pause alone checks for null.
		sdkPlatform_.Init();
		
	}
	
	/// <summary>
	/// Builds the config key as "verify_server_android" plus a channel suffix, for example
	/// "verify_server_android_gb" for gamebase. Non-VelneVia platforms always use "_tw".
	/// </summary>
	private void InitVerifyServer(JsonValue json){
		// Example: VelneVia platform on channel velnevia_au gives "_au", then "_android_au", so
		// the key read is "verify_server_android_au".
		string suffixName = "_tw";
		if(IsVelneViaPlatform()){
			if(GetChannelType() == ChannelType.gamebase){
				suffixName = "_gb";
			}else if(GetChannelType() == ChannelType.velnevia_esa){
				suffixName = "_esa";
			}else if(GetChannelType() == ChannelType.velnevia_pss){
				suffixName = "_pss";
			}else if(GetChannelType() == ChannelType.velnevia_au){
				suffixName = "_au";
			}else if(GetChannelType() == ChannelType.velnevia_th){
				suffixName = "_th";
			}else{
				suffixName = "_tw";
			}	
		}
		
			
		suffixName = "_android" + suffixName;

		// The value is unescaped before storing; GetVerifyServer returns null until this event has
		// fired.
		verifyServer_ = JsonUtility.UnEscapeJavascriptString(json.Get("verify_server" + suffixName).GetString());
	}
	
	private void OnDestroy()
	{
		// Removes both listeners added in Init so the notification center keeps no handler on a
		// destroyed object.
		EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("global_config_init_event", InitVerifyServer);
		EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("global_config_init_push_event", InitPushUrl);
	}
	
	public int GetVersion()
	{
		// Returns versionCode, the same value as GetVersionCode, not the version string.
		return curMetaData_.versionCode;
	}
	
	public int GetVersionCode()
	{
		return curMetaData_.versionCode;
	}
	
	public HostProp GetSlbProp()
	{
		return curSlbHost_;
	}
	
	public SystemLanguage GetLanguage()
	{
		return curMetaData_.GetLanguage();
	}
	
	public SystemLanguage GetAppLanguage()
	{
		return curMetaData_.GetAppLanguage();
	}
	
	public bool IsSimpleChinese()
	{
		return curMetaData_.isSimpleChinese;
	}
	
	public string GetVerifyServer()
	{
		return verifyServer_;
	}
	
	public void SetInitSDK(bool val)
	{
		sdkPlatform_.SetInitSDK(val);
	}
	
	public bool IsInitSDK()
	{
		return sdkPlatform_.IsInitSDK();
	}
	
	public void Login()
	{
		sdkPlatform_.Login();
	}
	
	public void DebugMode()
	{
		sdkPlatform_.DebugMode();
	}
	
	public void Pause()
	{
		// The null check lets Pause be called before Init has built the SDK object.
		if(sdkPlatform_ != null)
		sdkPlatform_.Pause();		
	}
	
	public void UniPay(string cooOrderSerial, string productId, string productName, double productPrice, double productOriginalPrice, int productCount, string payDescription)
	{
		sdkPlatform_.UniPay(cooOrderSerial, productId, productName, productPrice, productOriginalPrice, productCount, payDescription);
	}
	
	public void Pay(string orderId, string itemId)
	{
		sdkPlatform_.Pay(orderId, itemId);
	}
	
	public void VelneViaPay(string itemId, string loginId, string areaId, string gpId, double price)
	{
		sdkPlatform_.VelneViaPay(itemId, loginId, areaId, gpId, price);
	}
	
	public void PayConfirm(string itemId, double price, string extra)
	{
		sdkPlatform_.PayConfirm(itemId, price, extra);
	}
	
	public void Logout()
	{
		sdkPlatform_.Logout();
	}
	
	public void Quit()
	{
		sdkPlatform_.Quit();
	}
	
	public ChannelType GetChannelType()
	{
		return curMetaData_.channelType;
	}
	
	 public bool IsUseLocal()
    {
        return curMetaData_.IsUseLocal();
    }
    
    public HostProp GetLocalHost()
    {
        return curMetaData_.GetLocalHost();
    }  

    public void SwitchAccount()
    {
        sdkPlatform_.SwitchAccount();
    }
    
    public bool IsLogined()
    {
        return sdkPlatform_.IsLogined();
    }    
    
    public void EnterPlatform()
    {
        sdkPlatform_.EnterPlatform();
    }
	
	public void EnterAppBBS()
	{
		sdkPlatform_.EnterAppBBS();
	}
    
    public void UserFeedBack()
    {
        
        sdkPlatform_.UserFeedBack();
    }
    
    public void CheckUpdate(int nFlag)
    {
        sdkPlatform_.CheckUpdate(nFlag);
    }
    
    public string GetPlayerID()
    {
        return sdkPlatform_.GetPlayerID();
    }

    public string GetUserName()
    {
        return sdkPlatform_.GetUserName();
    }

    public int GetAccountType()
    {
        return sdkPlatform_.GetAccountType();
    }
    
    public void EnableLockScreen(bool val)
    {
        sdkPlatform_.EnableLockScreen(val);
    }
    
    public PlatformType GetPlatformType(){
    	return curMetaData_.platformType;
    }
    
    public bool IsNDPlatform(){
    	return GetPlatformType() ==  PlatformType.ND91;
    }
    
    public bool IsVelneViaPlatform(){
    	return GetPlatformType() == PlatformType.VelneVia;
    }
    
    public bool IsTwChannelGroup(){
    	// tw and gamebase count as one group.
    	return GetChannelType() ==  ChannelType.tw 
    		|| GetChannelType() == ChannelType.gamebase;
    }
    
    public bool IsPPPlatform(){
    	return GetPlatformType() == PlatformType.PPIOS;
    }
    
    public bool IsGarvofenPlatform(){
    	return GetPlatformType() == PlatformType.Garvofen;
    }
    
    public bool IsEsaChannelGroup(){
    	// esa, pss and au form one group; th is tested apart by IsThaiChannel.
    	return GetChannelType() == ChannelType.velnevia_esa
    		|| GetChannelType() == ChannelType.velnevia_pss
			|| GetChannelType() == ChannelType.velnevia_au;
    }
    
    public bool IsThaiChannel(){
    	return GetChannelType() == ChannelType.velnevia_th;
    }
    
    public string GetStoreId(){
    	return Store.play.ToString();
    }
    
    public int GetStoreValue()
    {
    	// Always returns (int)Store.play, which is 2 given the enum values 0, 1 and 2.
    	Store a = Store.third;
    	a = Store.play;
        return (int)a;
    }
    
    
    public void SetLanguage(SystemLanguage lang){
    	// Fixing the language makes PlatformMetaData.GetLanguage return this value instead of the
    	// device language; it writes to the shared metadata object.
    	curMetaData_.isFixedLanguage = true;
    	curMetaData_.language = lang;
    }
    
    public void SetIsFixedLanguage(bool val){
    	curMetaData_.isFixedLanguage = val;
    }
    
    public bool IsFixedLanguage(){
    	return curMetaData_.isFixedLanguage;
    }

    public string GetIapKey(){
    	return string.Empty;
    }
    
    public string GetPushUrl()
    {
    	// Returns the built-in fallback until InitPushUrl has stored a non-empty URL.
    	if(string.IsNullOrEmpty(pushUrl_)){
    		return "tcp://192.168.2.125:61613";
    	}
    	return pushUrl_;
    }
    
    /// <summary>
    /// Key is "push_url" plus a suffix and has no "_android" part, unlike the verify key. Unlike
    /// InitVerifyServer, an unlisted VelneVia channel keeps "_tw" without an else branch.
    /// </summary>
    private void InitPushUrl(JsonValue json){
		// Example: VelneVia on gamebase reads "push_url_gb", but with isTestServer set the key
		// becomes "push_url_test" whatever the platform.
		string suffixName = "_tw";
		if(IsVelneViaPlatform()){
			if(GetChannelType() == ChannelType.gamebase){
				suffixName = "_gb";
			}else if(GetChannelType() == ChannelType.velnevia_esa){
				suffixName = "_esa";
			}else if(GetChannelType() == ChannelType.velnevia_pss){
				suffixName = "_pss";
			}else if(GetChannelType() == ChannelType.velnevia_th){
				suffixName = "_th";
			}else if(GetChannelType() == ChannelType.velnevia_au){
				suffixName = "_au";
			}
		}
		
		// Garvofen changes the suffix only when the channel is also Garvofen; otherwise it keeps
		// "_tw".
		if(IsGarvofenPlatform())
		{
			if(GetChannelType() == ChannelType.Garvofen)
			{
				suffixName = "_garvofen";
				
			}
		}
		
		// Checked last, so the test-server key overrides every platform and channel choice above.
		if(curMetaData_.isTestServer){
			suffixName = "_test";
		}

		pushUrl_ = JsonUtility.UnEscapeJavascriptString(json.Get("push_url" + suffixName).GetString());
    }
	
	
}
