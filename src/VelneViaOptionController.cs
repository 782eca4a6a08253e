using UnityEngine;

// In-game options: music and sound on or off, and binding the playing account to a sign-in account.
public class VelneViaOptionController : UIMaskComponent
{
	private const string GUI_PATH = "GUI/User/VelneViaOptionPanel";

	public Transform titleTrans;
	public Transform musicLabelTrans;
	public Transform musicStateTrans;
	public Transform soundLabelTrans;
	public Transform soundStateTrans;
	public Transform bindingLabelTrans;
	public GameObject bindingBtnObj;

	public static VelneViaOptionController Create()
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		VelneViaOptionController controller = go.GetComponent<VelneViaOptionController>();
		controller.Init();
		return controller;
	}

	public void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("basic_panel_option_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_music"), musicLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_sound"), soundLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_binding_account"), bindingLabelTrans);
		// Only the platforms with their own sign-in can bind an account.
		NGUITools.SetActive(bindingBtnObj,
			GamePlatform.GetInstance().IsVelneViaPlatform() || GamePlatform.GetInstance().IsGarvofenPlatform());
		RefreshUI();
	}

	private void RefreshUI()
	{
		NGUIUtility.SetLabelText(GetStateText(SessionManager.GetInstance().IsMusicOn()), musicStateTrans);
		NGUIUtility.SetLabelText(GetStateText(SessionManager.GetInstance().IsSoundOn()), soundStateTrans);
	}

	private string GetStateText(bool isOn)
	{
		return LanguageManager.GetInstance().GetText(isOn ? "dialog_label_on" : "dialog_label_off");
	}

	public void OnMusic()
	{
		bool isOn = !SessionManager.GetInstance().IsMusicOn();
		SessionManager.GetInstance().SetMusicOn(isOn);
		SessionManager.GetInstance().Save();
		if (isOn)
		{
			AudioManager.GetInstance().PlayMainMusic();
		}
		else
		{
			AudioManager.GetInstance().StopMusic();
		}
		RefreshUI();
	}

	public void OnSound()
	{
		bool isOn = !SessionManager.GetInstance().IsSoundOn();
		SessionManager.GetInstance().SetSoundOn(isOn);
		SessionManager.GetInstance().Save();
		GUIHelpManager.GetInstance().SetSoundOn(isOn);
		RefreshUI();
	}

	public void OnBinding()
	{
		if (GamePlatform.GetInstance().IsVelneViaPlatform())
		{
			VelneViaLoginBindingController.Create();
		}
		else if (GamePlatform.GetInstance().IsGarvofenPlatform())
		{
			GarvofenLoginBindingController.Create();
		}
		else
		{
			return;
		}
		EndWithMask();
	}

	public void OnClose()
	{
		End();
	}
}
