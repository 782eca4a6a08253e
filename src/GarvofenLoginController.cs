/*
 * Login panel with several entry paths. Facebook logs in, reads id and name from "/me", passes
 * them to LoginGalrotraAccount and closes the panel. Quick login uses a generated id and temporary
 * name and leaves the panel open. VK and OK start the mobile SDK login without closing the panel.
 * BJ opens the GalroTra login panel and ends this one. Only OnClose marks the login state as
 * finished.
 */
using System;
using System.Collections.Generic;  
using UnityEngine;  
using MiniJson;

public class GarvofenLoginController : UIRootComponent
{
	private const string GUI_PATH = "GUI/Login/GarvofenLoginPanel";
	public GameObject okBtnObj;
	public Transform titleTrans;
	public Transform quickLabelTrans;
    public GarvofenLoginController()
    {
    }
	
	public static GarvofenLoginController Create()
	{
        GameObject instance = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        GarvofenLoginController controller = instance.GetComponent<GarvofenLoginController>();
        controller.Init();
		return controller;
	}
	
	public void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_account_title"),titleTrans);
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_quick_game"),quickLabelTrans);
		
		if(SessionManager.GetInstance().IsOpenSocial()){
			okBtnObj.SetActive(true);
		}else{
			okBtnObj.SetActive(false);
		}
	}
	
	public void OnFacebook()
	{
		if(FB.IsLoggedIn) {
            FB.Logout();
        }
		FB.Login(SocialManager.GetInstance().GetCurFBPermission(), FacebookLoginCallback);		

	}
	
    public void FacebookLoginCallback(FBResult result)
    {
        if (FB.IsLoggedIn)
        {			
            FB.API("/me", Facebook.HttpMethod.GET, FacebookGetUserDataCallback, new Dictionary<string, string>());
            FB.ActivateApp();
        }
        else if (result.Error != null)
        {
            Debug.Log("[VelneViaLoginController]" + result.Error);
        }  
    }

    public void FacebookGetUserDataCallback(FBResult result)
    {
        Debug.Log("[VelneViaLoginController] FB API /me : " + result.Text);

        JsonValue jsonData = JsonUtility.ToObject(result.Text); 
		if (jsonData != null && !(jsonData.IsNull())) {
			// Ends the panel directly, so the LoginFinish state set in OnClose is not applied on
			// this path.
			GalrotraLoginManager.GetInstance().LoginGalrotraAccount(jsonData.Get("id").GetString(),jsonData.Get("name").GetString(),AccountType.Facebook);
			this.End();
		}
    }	
	
    public void PublishComplete(FBResult result)
    {
        Debug.Log("publish response: " + result.Text);
        if (result.Error != null) {
            Debug.Log("publish error: " + result.Error);
        }
    }
	
	public void OnQuickLogin()
	{		
		QuickPlayerBuilder quickBuilder = new QuickPlayerBuilder();
		// Uses a fresh QuickPlayerBuilder's id and temporary name; the panel stays open.
		GalrotraLoginManager.GetInstance().LoginGalrotraAccount(quickBuilder.GetID(),quickBuilder.GetTempName(),AccountType.QuickGame);
	}	

	public void OnBJLogin()
	{
		GalroTraLoginController galrotraLogin = GalroTraLoginController.Create();
		this.End();
	}

	public void OnVKLogin()
	{				
        MobileSDK.InitSDK(AccountType.VK);
        if (MobileSDK.IsLogined())
        {
            MobileSDK.Logout();
        }
        MobileSDK.Login();	
	}
	public void OnOKLogin()
	{		
        MobileSDK.InitSDK(AccountType.OK);
		// Unlike OnVKLogin, this logs out without first checking IsLogined.
		MobileSDK.Logout();
        MobileSDK.Login();		
	}	

    public void OnClose()
    {
		// The login state is updated before the panel ends.
		LoginManager.GetInstance().UpdateState(LoginState.LoginFinish);
        this.End();
    }

}
