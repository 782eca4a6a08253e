using MiniJson;
using UnityEngine;

// Own (GalroTra) account for binding: the account command (401) makes or checks the account, then
// the playing account is bound to it (451), as the other binding ways do.
public class GalroTraSignUpBindingController : SignUpFormController
{
	private const string GUI_PATH = "GUI/Login/GalroTraSignUpBindingPanel";

	public static GalroTraSignUpBindingController Create()
	{
		GameObject gui = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		GalroTraSignUpBindingController controller = gui.GetComponent<GalroTraSignUpBindingController>();
		controller.Init();
		return controller;
	}

	public void Init()
	{
		InitForm("dialog_button_binding_account");
	}

	public void OnSignUp()
	{
		SendForm(AccountType.GalroTra, new SystemDelegate.NetDelegate(this.SignUpSuccess));
	}

	private void SignUpSuccess(JsonValue jsonData)
	{
		GalrotraLoginManager.GetInstance().BindingGalrotraAccount(jsonData.Get("uin").GetString(), accountUIInput.text, AccountType.GalroTra);
		End();
	}

	// Back to the binding choice.
	public void OnClose()
	{
		GarvofenLoginBindingController.Create();
		EndWithMask();
	}
}
