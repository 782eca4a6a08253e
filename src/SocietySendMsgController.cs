/*
 * Panel for writing a message to all members of a society, loaded from a Resources prefab by
 * Create and set up by Init. Init fills the title, the send caption and a dimmed placeholder in
 * the input label. It then starts a coroutine that updates the remaining-character tip every half
 * second. OnSend refuses the placeholder or over-long text and otherwise sends the content over
 * the socket. Success shows a tip and closes the panel, and the way it closes depends on how many
 * UIs are open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJson;
using UnityEngine;

/// <summary>
/// 公会发给给公会成员
/// </summary>
public class SocietySendMsgController : UIMaskComponent
{
    private static string GUI_PATH = "Society/SocietySendMsgPanel";
    /// <summary>
    /// Receiver line: the localized caption, then the society name wrapped in an NGUI color tag.
    /// </summary>
    private static string RECEIVER_FORMAT = "{0}: [e98e3a]{1}[-]";

    public Transform titleTrans;
    public Transform sendLabelTrans;
    public UIInput contentUIInput;
    public Transform tipLabelTrans;

    private SocietyInfo society_;

    public static SocietySendMsgController Create(SocietyInfo society)
    {
        GameObject tmpGameObject = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        SocietySendMsgController controller = tmpGameObject.GetComponent<SocietySendMsgController>();
        controller.Init(society);

        return controller;
    }

    public void Init(SocietyInfo society)
    {
        society_ = society;
        string receiverLabel = string.Format(RECEIVER_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_receiver"), society_.GetSocietyName());
        string titleLabel = receiverLabel + LanguageManager.GetInstance().GetText("dialog_society_members");
        NGUIUtility.SetLabelText(titleLabel, titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_send"), sendLabelTrans);

        // The placeholder is written into the label itself and dimmed to 0.8 alpha, and
        // OnTouchInput restores full alpha; later checks treat this text as meaning nothing was
        // typed.
        contentUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify");
        Color c = contentUIInput.label.color;
        c.a = 0.8f;
        contentUIInput.label.color = c;
        contentUIInput.maxChars = GlobalConfigManager.MsgContentMaxCount;

        NGUIUtility.SetLabelText(string.Empty, tipLabelTrans);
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
        yield return new WaitForSeconds(0.5f);
        // While the placeholder is showing, the full allowance is shown; otherwise it is the
        // allowance minus the typed length, so 100 allowed with 30 typed shows 70.
        if (LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify").Equals(contentUIInput.label.text))
        {
            NGUIUtility.SetLabelText(
                    String.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), GlobalConfigManager.MsgContentMaxCount),
                    tipLabelTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(
                String.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), (GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length)),
                tipLabelTrans);
        }
        
        // Starts a fresh coroutine each time, so the check repeats every 0.5 s while the component
        // runs coroutines.
        JudgeWordCount();
    }

    /// <summary>
    /// 消息发送事件
    /// </summary>
    public void OnSend()
    {
        // Nothing is sent while the placeholder is still showing.
        if (LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify").Equals(contentUIInput.label.text))
        {
            return;
        }

        // Text longer than MsgContentMaxCount is rejected with a tip that names the limit.
        if (GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length < 0)
        {
            WeakTipController.Create(String.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_full_word_notify"), GlobalConfigManager.MsgContentMaxCount));
            return;
        }

        // 22103 is the command id; the reply arrives through the success or failure callback.
        SocketNetCommand socketCommand = new SocketNetCommand(22103, SendMsgSuccess, SendMsgFail);
        // The label text is what gets sent, escaped as a JavaScript string.
        socketCommand.AddField("content", MiniJson.JsonUtility.EscapeJavascriptString(contentUIInput.label.text));
        
		SocketManager.GetInstance().Send(socketCommand);
    }

    //発送成功
    private void SendMsgSuccess(JsonValue jsonData)
	{
       
		WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_notify"));   //メール送りました

        // With more than two UIs open the panel closes through EndWithMask, otherwise through End;
        // OnClose makes the same choice.
        if (UIManager.GetInstance().GetUICount() > 2)
        {
            EndWithMask();
        }
        else
        {
            End();
        }
	}

    private void SendMsgFail(JsonValue jsonData)
	{
		int errno = NetUtility.GetStatusCode(jsonData);
		// Only status 2003 produces a tip; any other failure shows nothing.
		if (errno == 2003)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_sensitive_notify"));   //メールに禁則の言葉があります。
		}
	}

    public void OnTouchInput()
    {
        Color c = contentUIInput.label.color;
        c.a = 1;
        contentUIInput.label.color = c;
    }

    private void OnClose()
    {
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
