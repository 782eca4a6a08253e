/*
 * Base SDK adapter that GamePlatform forwards to; each member has a default that does nothing or
 * returns a fixed value, and subclasses override what their SDK supports.
 */
using UnityEngine;

public class ISDKPlatform {

	/// <summary>
	/// Starts true, so IsInitSDK reports an initialized SDK unless a subclass or SetInitSDK clears
	/// it.
	/// </summary>
	protected bool isInitSDK_ = true;

	public ISDKPlatform(){
		
	}
    /// <summary>
    /// GamePlatform ignores the returned value.
    /// </summary>
    public virtual bool Init(){
    	return true;
    }
    
    public virtual void SetInitSDK(bool val)
    {
    	isInitSDK_ = val;
    }
    /// <summary>
    /// Not virtual, so subclasses change its answer only through isInitSDK_ or SetInitSDK.
    /// </summary>
    public bool IsInitSDK()
    {
    	return isInitSDK_;
    }
    
    public virtual void Login()
    {
    }
    
    public virtual void DebugMode()
    {
    }
    
    public virtual void Pause()
    {
    }
    
    public virtual void UniPay(string cooOrderSerial, string productId, string productName, double productPrice, double productOriginalPrice, int productCount, string payDescription)
    {
    }
	
	public virtual void Pay(string order, string itemId)
    {
    }
    
    public virtual void VelneViaPay(string itemId, string loginId, string areaId, string gpId, double price)
    {
    }
    
    public virtual void PayConfirm(string itemId, double price, string extra)
    {
    }
    
    public virtual void Logout()
    {
    }
    
    public virtual void Quit()
    {
    }
    
    public virtual void SwitchAccount(){
    }
    
    public virtual bool IsLogined()
    {
    	return false;
    }
    
    public virtual void EnterPlatform()
    {
    }
	
	public virtual void EnterAppBBS()
    {
    }
    
    public virtual void UserFeedBack()
    {
    }    

    public virtual void CheckUpdate(int nFlag)
    {
    }
    
     public virtual string GetPlayerID()
    {    
    	return string.Empty;
    }
    
    public virtual string GetUserName()
    {    
    	return string.Empty;
    }
    
    public virtual int GetAccountType()
    {    
    	return AccountType.ND;
    }
    
    public virtual void EnableLockScreen(bool val)
    {
        // true restores the system sleep setting so the screen can lock; false keeps the screen
        // awake.
        if (val)
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }
}
