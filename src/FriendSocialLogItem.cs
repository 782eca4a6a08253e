/*
 * Builds a single social log row from a prefab under the given parent and formats its text from a
 * language entry chosen by log type. When pressed, the row opens the friend's data, loading the
 * friend list first if FriendManager has not loaded it yet.
 */
using UnityEngine;
using MiniJson;

public class FriendSocialLogItem : MonoBehaviour {

	public UILabel logLabel;
	private FriendSocialLog log_;
	public BJHtml logHtml;
	
	public UILabel visitLabel;
	
	public static FriendSocialLogItem Create(GameObject preItemObj, FriendSocialLog log, GameObject parent) {
		GameObject obj = (GameObject)GameObject.Instantiate(preItemObj);
		NGUIUtility.SetParent(obj, parent);
		Vector3 pos = obj.transform.localPosition;
		pos.z = -1f;
		obj.transform.localPosition = pos;
		FriendSocialLogItem logItem = obj.GetComponent<FriendSocialLogItem>();
		logItem.Init(log);
		return logItem;
	}
	
	private void Init(FriendSocialLog log) {
		log_ = log;
		logLabel.text = ToString();
		logHtml.SetHtml(ToString());
		visitLabel.text = LanguageManager.GetInstance().GetText("dialog_friend_peep_ship");
	}
	
	public void OnPeep() {
		if (!GuideManager.GetInstance().IsWorking()) {
			// The step page is registered only outside guide mode; the friend fetch below runs
			// either way.
			SessionManager.GetInstance().SetStepsPage(new FriendSocialPage());
		}
		// 避免在FriendController加载之前触发导致看到别人的好友
		if (!FriendManager.GetInstance().IsLoadFriendData()) {
			FriendFetchHelper.LoadFriends(this, LoadFriendsSuccess);
		} else {
			FriendManager.GetInstance().FetchFriendData(log_.GetFriendId());
		}
	}
	
	public void LoadFriendsSuccess() {
		FriendManager.GetInstance().FetchFriendData(log_.GetFriendId());
	}
	
	public override string ToString() {
		int type = (int)log_.GetLogType();
		// The log type is cast through its integer value into the language-key enum, so both enums
		// must keep matching values; the key's name is then used as the text id.
		LanguageFriendSocialLogKey langType = (LanguageFriendSocialLogKey)type;
		string logString = LanguageManager.GetInstance().GetText(langType.ToString());
		// Types not listed keep the raw language text with no arguments filled in. helpTA and buy
		// insert the name of the knapsack item, steal inserts the coin amount, and like inserts
		// only the name.
		switch (log_.GetLogType()) {
		case FriendSocialLogType.helpTA:
		case FriendSocialLogType.buy:
			logString = string.Format(logString, log_.GetName(), KnapsackItemHelper.Create(log_.GetKnapsackInfo()).GetName());
			break;
		case FriendSocialLogType.steal:
			logString = string.Format(logString, log_.GetName(), log_.GetCoin().ToString());
			break;
		case FriendSocialLogType.like:
			logString = string.Format(logString, log_.GetName());
			break;
		}
		return logString;
	}
}
