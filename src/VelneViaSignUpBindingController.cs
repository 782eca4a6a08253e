using MiniJson;
using UnityEngine;

// VelneVia sign-up for binding: makes the account (401), then binds the playing account to it (451),
// as the binding sign-in panel does with an account that exists.
public class VelneViaSignUpBindingController : SignUpFormController
{
	private const string GUI_PATH = "GUI/Login/VelneViaSignUpBindingPanel";

	public static VelneViaSignUpBindingController Create()
	{
		GameObject gui = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		VelneViaSignUpBindingController controller = gui.GetComponent<VelneViaSignUpBindingController>();
		controller.Init();
		return controller;
	}

	public void Init()
	{
		InitForm("dialog_button_sign_up");
	}

	public void OnSignUp()
	{
		SendForm(AccountType.Velnevia, new SystemDelegate.NetDelegate(this.SignUpSuccess));
	}

	private void SignUpSuccess(JsonValue jsonData)
	{
		VelneViaLoginManager.GetInstance().SetUserName(accountUIInput.text);
		VelneViaLoginManager.GetInstance().SetPassword(passwordUIInput.text);
		VelneViaLoginManager.GetInstance().SetLoginId(jsonData.Get("uin").GetString());
		VelneViaLoginManager.GetInstance().SetLoginName(VelneViaLoginManager.GetInstance().GetUserName());
		VelneViaLoginManager.GetInstance().SetAccountType(AccountType.Velnevia);
		VelneViaLoginManager.GetInstance().BindingAccount(new SystemDelegate.VoidDelegate(this.OnBound));
	}

	private void OnBound()
	{
		End();
	}

	// Back to the binding sign-in panel.
	public void OnClose()
	{
		VelneViaLoginBindingController.Create();
		EndWithMask();
	}
}
