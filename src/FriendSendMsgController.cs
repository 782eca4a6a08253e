/*
 * A message popup for one friend. Create loads the prefab, and Init sets the title, the faded hint
 * text and the maximum length. A coroutine that restarts itself updates the remaining-character
 * tip every half second for as long as the popup exists. OnSend rejects the untouched hint and
 * over-long text, then sends the recipient and escaped content. A successful send or a close ends
 * the popup, using the masked ending when more than two UIs are open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MiniJson;

public class FriendSendMsgController : UIMaskComponent
{
	private static string GUI_PATH = "GUI/Friend/FriendSendMsgPanel";
	private static string RECEIVER_FORMAT = "{0}: {1}";

	public Transform titleTrans;
	public Transform sendLabelTrans;
	public UIInput contentUIInput;
	public Transform tipLabelTrans;

	private FriendInfo friend_;

	public static FriendSendMsgController Create(FriendInfo friend)
	{
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		FriendSendMsgController controller = obj.GetComponent<FriendSendMsgController>();
		controller.Init(friend);

		return controller;
	}

	private void Init(FriendInfo friend)
	{
		friend_ = friend;

		NGUIUtility.SetLabelText(string.Format(RECEIVER_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_receiver"), friend_.GetName()), titleTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_send"), sendLabelTrans);
		contentUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify");
		Color color = contentUIInput.label.color;
		color.a = 0.8f;
		contentUIInput.label.color = color;

		// The input is capped here, but OnSend still checks the length before sending.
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

	/// <summary>
	/// While the label still shows the hint, the tip displays the full limit. Otherwise it displays
	/// the limit minus the typed length; for example, a limit of 100 with 30 characters shows 70.
	/// JudgeWordCount restarts the loop, which stops only when the object is destroyed.
	/// </summary>
	public IEnumerator JudgeWordCountStep()
	{
		yield return new WaitForSeconds(0.5f);
		if (LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify").Equals(contentUIInput.label.text))
		{
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), GlobalConfigManager.MsgContentMaxCount), tipLabelTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_tip_notify"), GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length), tipLabelTrans);
		}
		
		JudgeWordCount();
	}

	public void OnSend()
	{
		// Unchanged hint text means nothing was typed, so nothing is sent.
		if (LanguageManager.GetInstance().GetText("dialog_friend_send_msg_input_notify").Equals(contentUIInput.label.text))
		{
			return;
		}

		// A negative remainder means the text is longer than the limit, so a tip is shown instead
		// of sending.
		if (GlobalConfigManager.MsgContentMaxCount - contentUIInput.text.Length < 0)
		{
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_full_word_notify"), GlobalConfigManager.MsgContentMaxCount));
			return;
		}

        SocketNetCommand command = new SocketNetCommand((short)22101, SendMsgSuccess, SendMsgFail);
		command.AddField("toGpId", friend_.GetGpID());
		command.AddField("toName", friend_.GetName());
		// The content comes from the label text and is escaped before it goes into the command.
		command.AddField("content", JsonUtility.EscapeJavascriptString(contentUIInput.label.text));
		SocketManager.GetInstance().Send(command);
	}

	void SendMsgSuccess(MiniJson.JsonValue jsonData)
	{
		WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_notify"));
		// The same UI-count rule as OnClose picks between EndWithMask and End.
		if(UIManager.GetInstance().GetUICount() > 2)
		{
			EndWithMask();
		}
		else
		{
			End();
		}
	}

	void SendMsgFail(MiniJson.JsonValue jsonData)
	{
		// Only 2003 shows a tip. Other failures are silent, and the popup stays open for another
		// try.
		int statusCode = NetUtility.GetStatusCode(jsonData);
		if (statusCode == 2003)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_send_msg_sensitive_notify"));
		}
	}

	public void OnTouchInput()
	{
		Color color = contentUIInput.label.color;
		color.a = 1f;
		contentUIInput.label.color = color;
	}

    public void OnClose()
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
