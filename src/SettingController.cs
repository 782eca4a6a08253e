/*
 * Create loads the panel prefab and runs Init, which sets the close label and calls the base
 * InitSoundSetting. SwitchMusic overrides the base hook to start or stop music through
 * AudioManager, doing nothing when no instance exists; OnClose ends the panel.
 */
using UnityEngine;

// Settings of the start screen: music and sound on or off, saved with the session.
public class SettingController : SoundSettingController
{
	private const string GUI_PATH = "GUI/Login/SettingPanel";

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
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), closeLabelTrans);
		InitSoundSetting();
	}

	protected override void SwitchMusic(bool isOn)
	{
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
	}

	public void OnClose()
	{
		End();
	}
}
