using UnityEngine;

// Settings of the start screen: music and sound on or off, saved with the session.
public class SettingController : UIMaskComponent
{
	private const string GUI_PATH = "GUI/Login/SettingPanel";

	public Transform titleTrans;
	public Transform musicLabelTrans;
	public Transform musicStateTrans;
	public Transform soundLabelTrans;
	public Transform soundStateTrans;
	public Transform closeLabelTrans;

	public static SettingController Create()
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		SettingController controller = go.GetComponent<SettingController>();
		controller.Init();
		return controller;
	}

	public void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("basic_panel_option_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_music"), musicLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_sound"), soundLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeLabelTrans);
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
		if (AudioManager.GetInstance() != null)
		{
			if (isOn)
			{
				AudioManager.GetInstance().PlayMusic();
			}
			else
			{
				AudioManager.GetInstance().StopMusic();
			}
		}
		RefreshUI();
	}

	public void OnSound()
	{
		bool isOn = !SessionManager.GetInstance().IsSoundOn();
		SessionManager.GetInstance().SetSoundOn(isOn);
		SessionManager.GetInstance().Save();
		NGUITools.soundVolume = isOn ? 1.0f : 0.0f;
		RefreshUI();
	}

	public void OnClose()
	{
		End();
	}
}
