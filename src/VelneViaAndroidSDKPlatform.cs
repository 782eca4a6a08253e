using UnityEngine;

// The VelneVia Android platform: sign-in through the VelneVia account panel (own account,
// Facebook, quick play) and VelneVia billing through the native bridge.
public class VelneViaAndroidSDKPlatform : ISDKPlatform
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
		VelneViaLoginController.Create();
	}

	public override void Logout()
	{
		if (FB.IsLoggedIn)
		{
			FB.Logout();
		}
	}

	public override void SwitchAccount()
	{
		Login();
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
		return VelneViaLoginManager.GetInstance().GetUserName();
	}

	public override int GetAccountType()
	{
		return SessionManager.GetInstance().GetAccountType();
	}

	public override void VelneViaPay(string itemId, string loginId, string areaId, string gpId, double price)
	{
		MobileAndroidSDK.Call("VelneViaPay", itemId, loginId, areaId, gpId, price);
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
