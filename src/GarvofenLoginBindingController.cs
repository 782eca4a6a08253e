/*
 * Panel for binding the current account to a social login. The Facebook path logs out any old
 * session, logs in with the current permissions, reads id and name from "/me", passes them to
 * BindingGalrotraAccount and closes the panel. The VK and OK paths set binding mode, start the
 * mobile SDK login and close the panel at once. The BJ path opens the sign-up binding panel and
 * ends this one with a mask. The OK button is shown only when social features are open.
 */
using System;
using System.Collections.Generic;  
using UnityEngine;  
using MiniJson;

public class GarvofenLoginBindingController : UIRootComponent  
{
	private const string GUI_PATH = "GUI/Login/GarvofenLoginBindingPanel";
	public GameObject okBtnObj;
	public Transform titleTrans;
    public GarvofenLoginBindingController()
    { 
    }
	
	public static GarvofenLoginBindingController Create()
	{
        GameObject instance = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        GarvofenLoginBindingController controller = instance.GetComponent<GarvofenLoginBindingController>();
        controller.Init();
		return controller;
	}

	public void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_account_title"),titleTrans);
		if(SessionManager.GetInstance().IsOpenSocial()){
			okBtnObj.SetActive(true);
		}else{
			okBtnObj.SetActive(false);
		}
	}
	
	public void OnFacebook()
	{
		// Logging out first forces a fresh login rather than reusing an existing session.
		if(FB.IsLoggedIn) {
            FB.Logout();
        }
		FB.Login(SocialManager.GetInstance().GetCurFBPermission(), FacebookLoginCallback);
	}

    public void FacebookLoginCallback(FBResult result)
    {
        if(FB.IsLoggedIn)
        {
            // Queried only after a successful login; the empty dictionary means no extra
            // parameters.
            FB.API("/me", Facebook.HttpMethod.GET, FacebookGetUserDataCallback, new Dictionary<string, string>());			
            FB.ActivateApp();
        }
        else if (result.Error != null)
        {
            Debug.Log("[GarvofenLoginBindingController]" + result.Error);
        }  
    }

    public void FacebookGetUserDataCallback(FBResult result)
    {
        Debug.Log("[GarvofenLoginBindingController] FB API /me : " + result.Text);

        JsonValue jsonData = JsonUtility.ToObject(result.Text); 
		// If the response does not parse, no binding happens and the panel stays open.
		if (jsonData != null && !(jsonData.IsNull())) {
			GalrotraLoginManager.GetInstance().BindingGalrotraAccount(jsonData.Get("id").GetString(),jsonData.Get("name").GetString(),AccountType.Facebook);
			OnClose();
		}
    }

    public void PublishComplete(FBResult result)
    {
        Debug.Log("publish response: " + result.Text);
        if (result.Error != null) {
            Debug.Log("publish error: " + result.Error);
        }
    }
	
	public void OnVKLogin()
	{
        // Binding mode is set before the SDK login starts.
        GalrotraLoginManager.GetInstance().SetBindingAccount(true);
		
        MobileSDK.InitSDK(AccountType.VK);
        if (MobileSDK.IsLogined())
        {
            MobileSDK.Logout();
        }
        MobileSDK.Login();
		// The panel closes right after Login is called and does not wait for a result.
		OnClose();
	}
	public void OnOKLogin()
	{
        GalrotraLoginManager.GetInstance().SetBindingAccount(true);
		
        MobileSDK.InitSDK(AccountType.OK);
        if (MobileSDK.IsLogined())
        {
            MobileSDK.Logout();
        }
        MobileSDK.Login();
		OnClose();
	}	
	public void OnBJLogin()
	{
		GalroTraSignUpBindingController galrotraLogin = GalroTraSignUpBindingController.Create();
		// Ends with EndWithMask, where the other paths use End through OnClose.
		this.EndWithMask();
	}
	
    public void OnClose()
    {
        this.End();
    }
}
