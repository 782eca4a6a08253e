/*
 * Fills the option panel's title and switch labels from language keys, then shows each switch's
 * state as on or off text read from the session. A tap on either switch flips the session value,
 * saves it, applies it through the subclass's SwitchMusic for music or the help manager for sound,
 * and refreshes both state labels.
 */
using UnityEngine;

// The music and sound switches of the option panels, saved with the session.
public abstract class SoundSettingController : UIMaskComponent
{
	public Transform titleTrans;
	public Transform musicLabelTrans;
	public Transform musicStateTrans;
	public Transform soundLabelTrans;
	public Transform soundStateTrans;

	/// <summary>
	/// Subclasses call this to set the fixed texts; it ends with RefreshUI so both states show at
	/// once.
	/// </summary>
	protected void InitSoundSetting()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("basic_panel_option_title"), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_music"), musicLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_sound"), soundLabelTrans);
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

	// The music plays again (isOn) or stops, once the switch is saved.
	protected abstract void SwitchMusic(bool isOn);

	public void OnMusic()
	{
		// The new value is the inverse of the stored one and is saved before SwitchMusic runs.
		bool isOn = !SessionManager.GetInstance().IsMusicOn();
		SessionManager.GetInstance().SetMusicOn(isOn);
		SessionManager.GetInstance().Save();
		SwitchMusic(isOn);
		RefreshUI();
	}

	public void OnSound()
	{
		bool isOn = !SessionManager.GetInstance().IsSoundOn();
		SessionManager.GetInstance().SetSoundOn(isOn);
		SessionManager.GetInstance().Save();
		// Sound is applied by GUIHelpManager, not by a subclass hook as music is.
		GUIHelpManager.GetInstance().SetSoundOn(isOn);
		RefreshUI();
	}
}
