/*
 * Builds one territory row from a SocietyTerritoryInfo: chapter name, bonus text, lord members and
 * reward preview. When canOccupy is false the reward side shows either a fetched marker or a fetch
 * button. A fetch checks the owning panel's remaining count and warns if the coin reward would
 * nearly fill the player's coins, then sends request 23319. Success marks the territory received,
 * swaps the buttons and lowers the panel's count; codes 3010, 3011 and 3012 each get their own
 * handling. SetTerritoryPage must run before a fetch click, since both handlers use page_.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocietyTerritoryItem : MonoBehaviour {
	private const int MAX_SIZE = 4;
	
	public GameObject preRewardObj;
	public UILabel storyNameLabel;
	public LanguageSocietyTextPair produceIntroLabel;
	public GameObject rewardBtnObj;
	public GameObject fetchedBtnObj;
	public GameObject permitRewardSide;
	public LanguageSocietyTextPair fetchedLabel;
	public LanguageSocietyTextPair noAvailLabel;
	public LanguageSocietyTextPair fetchLabel;
	public UILabel societyAdd;
	public OccupyLogItem.MemberSide[] members;
	public GameObject[] rewardObjs = new GameObject[MAX_SIZE];
	public string selfBgName;

	private SocietyTerritoryInfo territoryInfo_;
	private SocietyTerritoryPanel page_;
	private bool canOccupy_;

	/// <summary>
	/// Instantiates the prefab under parent and initializes its SocietyTerritoryItem, so the prefab
	/// must carry that component.
	/// </summary>
	public static SocietyTerritoryItem Create(GameObject preObj, GameObject parent, SocietyTerritoryInfo territoryInfo, bool canOccupy) {
		GameObject item = NGUITools.AddChild(parent, preObj);
		SocietyTerritoryItem comp = item.GetComponent<SocietyTerritoryItem>();
		comp.Init(territoryInfo, canOccupy);
		return comp;
	}

	private void Init(SocietyTerritoryInfo territoryInfo, bool canOccupy) {
		territoryInfo_ = territoryInfo;
		canOccupy_ = canOccupy;
		
		storyNameLabel.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetChapterName(territoryInfo_.GetChapterId()));
		produceIntroLabel.Refresh();
		fetchLabel.Refresh();
		fetchedLabel.Refresh();
		// The format receives the story exp and coin addition ratios as arguments 0 and 1.
		societyAdd.text = string.Format(LanguageManager.GetInstance().GetText("dialog_society_occupy_add"), GlobalConfigManager.AdditionExpRatioOfStory, GlobalConfigManager.AdditionCoinRatioOfStory);
		
		// While the player can still occupy, the whole reward side is hidden and no fetch handler
		// is attached.
		if (canOccupy_) {
			permitRewardSide.SetActive(false);
		} else {
			permitRewardSide.SetActive(true);
			if (territoryInfo_.IsReceived()) {
				fetchedBtnObj.SetActive(true);
				rewardBtnObj.SetActive(false);
			} else {
				fetchedBtnObj.SetActive(false);
				rewardBtnObj.SetActive(true);
				UIEventListener.Get(rewardBtnObj).onClick = OnFetchReward;
			}
		}
		
		RefreshMembers();
		
		// Passes the reward set through SetReward into the MAX_SIZE rewardObjs slots.
		GUIHelpManager.GetInstance().CreateTaskRewards(territoryInfo.GetReward(), rewardObjs, preRewardObj, true);
	}
	
	public void SetTerritoryPage(SocietyTerritoryPanel page) {
		page_ = page;
	}
	
	/// <summary>
	/// Used once the fetch count runs out: a row still showing the fetch button switches to the
	/// fetched button with a no-count text. Rows that can occupy, or already show the fetched
	/// button, are left unchanged.
	/// </summary>
	public void NoAvailCount() {
		if (canOccupy_ || fetchedBtnObj.active) {
			return;
		}

		fetchedBtnObj.SetActive(true);
		rewardBtnObj.SetActive(false);
		noAvailLabel.Refresh();
	}

	private void RefreshMembers() {
		List<SocietyLordInfo> lordInfos = territoryInfo_.GetMembers();
		// Slots beyond the lord list are hidden, so with three lords and four slots the fourth is
		// turned off; the player's own slot gets the selfBgName background.
		for (int i = 0; i < members.Length; i++) {
			OccupyLogItem.MemberSide member = members[i];
			if (i >= lordInfos.Count) {
				member.infoObj.SetActive(false);
				continue;
			}
			
			SocietyLordInfo lordInfo = lordInfos[i];
			GUIHelpManager.GetInstance().SetName(lordInfo.GetName(), lordInfo.GetNobility(), member.name.transform, false);
			GUIHelpManager.GetInstance().SetIcon(lordInfo.GetIcon(), member.icon, false);
			member.lbLv.text = string.Format("{0}", lordInfo.GetLevel());
			if (lordInfo.GetUserId() == PlayerInfo.GetInstance().GetUserId()) {
				NGUIUtility.SetSprite(selfBgName, member.bg, false);
			}
		}
	}

	//events
	private void OnFetchReward(GameObject go) {
		if (!page_.hasAvailCount()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_no_avail_fetch_count.ToString()));
			return;
		}
		RewardInfo rewardInfo = territoryInfo_.GetReward();
		int coin = rewardInfo.GetCoin();
		// A positive coin reward that would nearly fill the player's coins asks for confirmation,
		// with RequestFetchReward as the confirm callback.
		if (coin > 0 && PlayerInfo.GetInstance().IsCoinWillFull(coin)) {
			ConfirmDlg.CreateConfirm(RequestFetchReward, null, LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"), true);
			return;
		}
		// The GameObject argument is ignored by RequestFetchReward; it only matches the callback
		// signature ConfirmDlg uses.
		RequestFetchReward(base.gameObject);
	}

	private void RequestFetchReward(GameObject go) 
	{
		SocketNetCommand sm = new SocketNetCommand(this,
			23319,
			new SystemDelegate.NetDelegate(OnFetchRewardSuccess),
			new SystemDelegate.NetDelegate(OnFetchRewardFail)
		);
		sm.AddField("chapterId", territoryInfo_.GetChapterId());
		SocketManager.GetInstance().Send(sm);
	}

	private void OnFetchRewardSuccess(MiniJson.JsonValue json)
	{
		// Applies the currency in the reply before marking the territory received and lowering the
		// panel's count.
		NetUtility.ProcessCurrency(json, true);
		territoryInfo_.SetReceived(true);
		fetchedBtnObj.SetActive(true);
		rewardBtnObj.SetActive(false);
		page_.DecAvailCount();
	}
	
	private void OnFetchRewardFail(MiniJson.JsonValue json) {
		int statusCode = NetUtility.GetStatusCode(json);
		// On 3011 the row switches to the fetched state as on success, but without lowering the
		// count; on 3012 the reward side is hidden. Other codes show nothing.
		if (statusCode == 3010) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_no_avail_fetch_count.ToString()));
		} else if (statusCode == 3011) {
			territoryInfo_.SetReceived(true);
			fetchedBtnObj.SetActive(true);
			rewardBtnObj.SetActive(false);
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_has_got_reward.ToString()));
		} else if (statusCode == 3012) {
			permitRewardSide.SetActive(false);
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageSocietyKey.society_territory_not_in_fetch_time.ToString()));
		}
	}
}
