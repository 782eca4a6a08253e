/*
 * Friend-add prompt for the player described by an AbilityInfo. It fills in the name with stars,
 * the icon and the level, fades the panel in, and on confirm sends an add-friend request for that
 * user id. Every exit path (close, success or failure) fades the panel out over 0.3 seconds and
 * calls End when the tween completes. Failure codes the method recognises show a tip before the
 * fade.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using MiniJson;

public class InquireFriendController : UIComponent {

	public Transform iconTrans;
	public UILabel lvTxt;
	public Transform nameTrans;
	public UILabel closeLabel;
	public UILabel confirmLabel;
	public UILabel introLabel;
	
	private static string GUI_PATH = "GUI/Friend/InquireFriendPanel";
	private static string LV_FORMAT = "Lv:{0}";
	
	private AbilityInfo abilityInfo_;
	private UIPanel panel_;
	
	public static InquireFriendController Create(AbilityInfo abilityInfo) {
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		InquireFriendController errorController = obj.GetComponent<InquireFriendController>();
		errorController.Init(abilityInfo);
		return errorController;
	}
	
	private void Init(AbilityInfo abilityInfo) {
		abilityInfo_ = abilityInfo;
		panel_ = gameObject.GetComponent<UIPanel>();
		// The panel starts fully transparent so PlayAnimation can fade it in from zero.
		panel_.alpha = 0f;
		
		closeLabel.text = LanguageManager.GetInstance().GetText("dialog_button_close");
		confirmLabel.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
		
		CSNameIconHelper nih = CSNameIconHelper.GetInstance();
		nih.SetName(abilityInfo_.GetName(), abilityInfo_.GetStar(), nameTrans, false);
		nih.SetIcon(abilityInfo_.GetIcon(), iconTrans, false);
		lvTxt.text = string.Format(LV_FORMAT, abilityInfo_.GetLevel());
		introLabel.text = LanguageManager.GetInstance().GetText("dialog_inquire_add_friend");
	}
	
	
	public override void Start () {	
		base.Start ();
		StartCoroutine(PlayAnimation());
	}
	

	
	public IEnumerator PlayAnimation () {
		// Yielding an int waits one frame, so the fade-in begins on the frame after Start.
		yield return 1;
		HOTween.To(panel_, 0.3f,
		           new TweenParms().
		           Prop("alpha", 1)
		           ).Play();
	}

	public void OnClose() {
		HOTween.To(panel_, 0.3f,
		           new TweenParms().
		           Prop("alpha", 0).
		           OnComplete(End)
		           ).Play();
	}
	
	public void OnConfirm() {
		SocketNetCommand netCommand = new SocketNetCommand(22003, AddFriendSuccess, AddFriendFail);
		// The target id is the user id carried by the AbilityInfo passed to Create.
		netCommand.AddField("fGpId", abilityInfo_.GetUserId());
		SocketManager.GetInstance().Send(netCommand);
	}
	
	private void AddFriendSuccess(JsonValue jsonData) {
		HOTween.To(panel_, 0.3f,
		           new TweenParms().
		           Prop("alpha", 0).
		           OnComplete(End)
		           ).Play();
	}
	
	private void AddFriendFail(JsonValue jsonData) {
		int statusCode = NetUtility.GetStatusCode(jsonData);
		// Code 2001 shows no tip, while 2000, 2002 and 2004 each show their own. Every code then
		// falls through to the same fade-out.
		if (statusCode == 2001) {
		} else if (statusCode == 2000) {
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_add_has_been_friend_notify"), abilityInfo_.GetName()));
		} else if (statusCode == 2002) {
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_friend_cant_find_notify"), abilityInfo_.GetName()));
		} else if (statusCode == 2004) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_friend_full_notify"));
		}
		
		HOTween.To(panel_, 0.3f,
		           new TweenParms().
		           Prop("alpha", 0).
		           OnComplete(End)
		           ).Play();
	}
	
	public override void End () {
		base.End ();
	}
	
}
