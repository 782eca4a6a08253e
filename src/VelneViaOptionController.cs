using UnityEngine;

// In-game options: music and sound on or off, and binding the playing account to a sign-in account.
public class VelneViaOptionController : SoundSettingController
{
	private const string GUI_PATH = "GUI/User/VelneViaOptionPanel";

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
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_binding_account"), bindingLabelTrans);
		// Only the platforms with their own sign-in can bind an account.
		NGUITools.SetActive(bindingBtnObj,
			GamePlatform.GetInstance().IsVelneViaPlatform() || GamePlatform.GetInstance().IsGarvofenPlatform());
		InitSoundSetting();
	}

	protected override void SwitchMusic(bool isOn)
	{
		if (isOn)
		{
			AudioManager.GetInstance().PlayMainMusic();
		}
		else
		{
			AudioManager.GetInstance().StopMusic();
		}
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
