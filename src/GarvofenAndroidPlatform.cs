using UnityEngine;

// The Garvofen Android platform: sign-in through the Galrotra account panel (Facebook, VK, OK,
// own account, quick play) and Google Play billing through the native bridge.
public class GarvofenAndroidPlatform : ISDKPlatform
{
	// The native SDK reports its end of MobileSDK.Init with kNdCPInitDidFinishNotification, which
	// sets it initialised again.
	public override bool Init()
	{
		SetInitSDK(false);
		return true;
	}

	public override void Login()
	{
		GalrotraLoginManager.GetInstance().Login();
	}

	public override void Logout()
	{
		if (FB.IsLoggedIn)
		{
			FB.Logout();
		}
		if (MobileSDK.IsLogined())
		{
			MobileSDK.Logout();
		}
	}

	public override void SwitchAccount()
	{
		GalrotraLoginManager.GetInstance().SwitchAccount();
	}

	public override bool IsLogined()
	{
		return SessionManager.GetInstance().HasLoginId();
	}

	public override string GetPlayerID()
	{
		return SessionManager.GetInstance().GetLoginId();
	}

	public override string GetUserName()
	{
		return GalrotraLoginManager.GetInstance().GetLoginName();
	}

	public override int GetAccountType()
	{
		return SessionManager.GetInstance().GetAccountType();
	}

	public override void Pay(string order, string itemId)
	{
		MobileAndroidSDK.Call("Pay", order, itemId);
	}

	public override void PayConfirm(string itemId, double price, string extra)
	{
		MobileAndroidSDK.Call("PayConfirm", itemId, price, extra);
	}

	public override void Quit()
	{
		Application.Quit();
	}
}
