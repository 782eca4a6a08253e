/*
 * Dialog for writing the society notice. Init shows the current notice, or a placeholder at
 * reduced alpha when there is none, and starts a coroutine that rewrites the remaining-character
 * tip every half second. OnSend checks the label text and asks SocietyManager to store it. The
 * dialog closes when the update-success event arrives, using EndWithMask when more than two UIs
 * are open and End otherwise.
 */
using System;
using UnityEngine;
using System.Collections;

public class SocietyEditNoticeController : UIMaskComponent
{
    private static string GUI_PATH = "Society/SocietyEditNoticePanel";
    private static string RECEIVER_FORMAT = "{0}: {1}";

    public UnityEngine.Transform titleTrans;
    public UnityEngine.Transform sendLabelTrans;
    public UIInput contentUIInput;
    public UnityEngine.Transform tipLabelTrans;

    private SocietyInfo society_ = null;
    
    public static SocietyEditNoticeController Create(SocietyInfo society)
    {
        GameObject go = (GameObject)Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        SocietyEditNoticeController me = go.GetComponent<SocietyEditNoticeController>();
        me.Init(society);
        return me;
    }

    public void OnDestroy()
    {
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_UPDATE_LOG_SUCCESS_EVENT", this.GetInstanceID().ToString());
    }

    public void Init(SocietyInfo society)
    {
        // Registered under this instance's ID and removed in OnDestroy under the same key.
        SocietyManager.GetInstance().AddEventListener("SOCIETY_UPDATE_LOG_SUCCESS_EVENT", () =>
        {
            if (UIManager.GetInstance().GetUICount() > 2)
            {
                EndWithMask();
            }
            else
            {
                End();
            }
        }, this.GetInstanceID().ToString());

        society_ = society;
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_society_edit_notice_title"), titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_society_edit_update_btn"), sendLabelTrans);

        if (string.IsNullOrEmpty(SocietyManager.GetInstance().GetCurNotice()))
        {
            contentUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_society_edit_notice_input_not");
            Color clr = contentUIInput.label.color;
            clr.a = 0.8f;
            contentUIInput.label.color = clr;

            contentUIInput.maxChars = GlobalConfigManager.MsgContentMaxCount;
            NGUIUtility.SetLabelText(string.Empty, tipLabelTrans);
        }
        else
        {
            contentUIInput.label.text = SocietyManager.GetInstance().GetCurNotice();
            contentUIInput.text = SocietyManager.GetInstance().GetCurNotice();

            // The remaining count is the limit minus the current text length, e.g. a limit of 100
            // with 30 characters shows 70.
            NGUIUtility.SetLabelText(String.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length), tipLabelTrans);
        }

        JudgeWordCount();
	}
	
	public override void Start()
	{
        base.Start();
	}
	
	public void JudgeWordCount()
	{
		StartCoroutine(JudgeWordCountStep());
	}
	
	public IEnumerator JudgeWordCountStep()
	{
		// Each pass waits 0.5 seconds, updates the tip, then starts a new pass, so the refresh
		// repeats for as long as Unity keeps running this component's coroutines.
		yield return new WaitForSeconds(0.5f);
        // When the label equals the input-notify text the full limit is shown instead of a
        // subtraction.
        if (LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify").Equals(contentUIInput.label.text))
        {
            NGUIUtility.SetLabelText(String.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), GlobalConfigManager.MsgContentMaxCount), tipLabelTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(String.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length), tipLabelTrans);
        }
			
		JudgeWordCount();
	}
	
	public void OnSend()
	{
        // Sending is refused while the label still shows the placeholder, when escaping leaves
        // nothing, or when the text is over the limit; e.g. 101 characters against a limit of 100
        // gives -1 and shows the full-word tip.
        if (LanguageManager.GetInstance().GetText("dialog_society_edit_notice_input_not").Equals(contentUIInput.label.text))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_edit_notice_input_not"));
            return;
        }
		
		if (System.String.IsNullOrEmpty(HTUtility.EscapeSpecialString(contentUIInput.label.text)))
		{
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_society_edit_notice_input_not"));
			return ;
		}

        if (GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length < 0)
		{
			WeakTipController.Create(String.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_full_word_notify"), 
                GlobalConfigManager.MsgContentMaxCount));
			return ;
		}

        // The escaped label text, not the raw input text, is what gets sent.
        SocietyManager.GetInstance().PullSocietyUpdateLog(HTUtility.EscapeSpecialString(contentUIInput.label.text));
	}
	
	/// <summary>
	/// The label is brought to full alpha on touch. An existing notice is loaded into the input
	/// again only when the input is empty, so text typed so far is kept.
	/// </summary>
	public void OnTouchInput()
	{
		Color clr = contentUIInput.label.color;
		clr.a = 1f;
		contentUIInput.label.color = clr;

        if (string.IsNullOrEmpty(SocietyManager.GetInstance().GetCurNotice()) || !string.IsNullOrEmpty(contentUIInput.text))
        {
            return;
        }

		contentUIInput.text = SocietyManager.GetInstance().GetCurNotice();
	}
	
	public void OnClose()
	{
        // Same closing rule as the update-success listener: EndWithMask when more than two UIs are
        // open, End otherwise.
        if (UIManager.GetInstance().GetUICount() > 2)
        {
            EndWithMask();
        }
        else
        {
            End();
        }
	}
}
