/*
 * Builds a first-purchase reward panel from the first-pay task and lets the player either buy or
 * claim. Init picks the title, button text and content block from whether the VIP score is above
 * zero, starts a looping shine, and fills the reward slots. OnEnter opens the shop when the score
 * is zero; otherwise it checks coin limits and then sends the claim request. Both the success and
 * the fail reply refresh the first-pay icon and close the panel. Create must be used rather than a
 * bare instance, so that task_ is set before any handler reads it.
 */
using UnityEngine;
using MiniJson;
using Holoville.HOTween;

public class FirstPayController : UIRootComponent {

	private const string GUI_PATH = "GUI/FirstPayPanel";
	/// <summary>
	/// Number of entries in slotObjs; AddRewardItem drops any reward past this count.
	/// </summary>
	private const int MAX_SLOT = 4;
	public Transform titleLabelTrans;
	public Transform enterLabelTrans;
	public GameObject contentWordObj;
	public GameObject contentGetWordObj;

	public UISprite shineSprite;
	private TaskInfo task_;
	/// <summary>
	/// Index of the next empty slot in slotObjs; only AddRewardItem moves it, starting from zero.
	/// </summary>
	private	int currentSloatIndex_;

	public GameObject[] slotObjs = new GameObject[MAX_SLOT];

	public static FirstPayController Create(){
		GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		
		FirstPayController waitingController = go.GetComponent<FirstPayController>();
		waitingController.Init();
		
		return waitingController;
	}

	public void Init(){

		task_ = TaskManager.GetInstance().GetFirstPayTask();

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_first_pay_title"),titleLabelTrans);

		// A positive VIP score switches the panel to its claim form with the "get" content block;
		// otherwise the pay form is shown.
		if (PlayerInfo.GetInstance().GetVipScore() > 0){
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("arena_reward_btn"),enterLabelTrans);
			NGUITools.SetActive(contentWordObj,false);
			NGUITools.SetActive(contentGetWordObj,true);
		}else{
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_first_pay"),enterLabelTrans);
			NGUITools.SetActive(contentWordObj,true);
			NGUITools.SetActive(contentGetWordObj,false);
		}

		// Fades the shine toward half alpha over 2 seconds and back again, looping without end
		// (-1) in yoyo mode.
		HOTween.To(shineSprite,2.0f,new TweenParms().Prop("color",new Color(1,1,1,0.5f)).Loops(-1,LoopType.Yoyo)).Play();

		// Add Reward Items
		RewardInfo rewardInfo = task_.GetReward();
		// Rewards fill slots in a fixed order: coin, money, repute, physical power, then extra
		// items. If all four currencies are present they fill the four slots, and every extra item
		// is skipped.
		if (rewardInfo.GetCoin() > 0){
			AddRewardItem(KnapsackItem.Create(KnapsackType.Coin,rewardInfo.GetCoin()));
		}

		if (rewardInfo.GetMoney() > 0){
			AddRewardItem(KnapsackItem.Create(KnapsackType.Money,rewardInfo.GetMoney()));
		}

		if (rewardInfo.GetRepute() > 0){
			AddRewardItem(KnapsackItem.Create(KnapsackType.Repute,rewardInfo.GetRepute()));
		}
		
		if (rewardInfo.GetPhysicalPower() > 0){
			AddRewardItem(KnapsackItem.Create(KnapsackType.PhysicalPower,rewardInfo.GetPhysicalPower()));
		}

		if (rewardInfo.HasExtraItems()){
			foreach(KnapsackItem knapsackItem in rewardInfo.GetItems()){
				AddRewardItem(knapsackItem);
			}
		}
	}

	public void OnEnter(){
		if (PlayerInfo.GetInstance().GetVipScore() > 0){
			// Claiming is refused outright while coins are already full.
			if (PlayerInfo.GetInstance().IsCoinFull()){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
				return;
			}

			// If the reward's coins would bring the player to full, ask first;
			// GetFirstPayTaskReward then runs as the confirm callback.
			if (task_.GetReward().GetCoin() > 0 && PlayerInfo.GetInstance().IsCoinWillFull(task_.GetReward().GetCoin())){
				UIConfirmController.CreateWithText(GetFirstPayTaskReward,null,LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
				return;
			}
			
			GetFirstPayTaskReward(null);
		}else{
			// With no VIP score yet, opens the shop and closes this panel instead of claiming.
			ShopController.Create();	
			EndWithMask();
		}
	}

	private void GetFirstPayTaskReward(GameObject go){
		// Sends request 21400 with the task id; the reply is routed to the success or the fail
		// handler.
		SocketNetCommand socketNetCommand = new SocketNetCommand(21400,GetFirstPayTaskSuccess,GetFirstPayTaskTaskFail);
		socketNetCommand.AddField("taskId",task_.GetID());
		SocketManager.GetInstance().Send(socketNetCommand);
	}
	
	private void GetFirstPayTaskSuccess(JsonValue jsonData){
		// Applies the currency in the reply, then records the task as finished before the icon
		// refresh.
		NetUtility.ProcessCurrency(jsonData,true);
		PlayerInfo.GetInstance().AddFinishedTask(task_.GetID());
		TaskManager.GetInstance().ShowFirstPayIcon();
		
		OnClose();
	}
	
	private void GetFirstPayTaskTaskFail(JsonValue jsonData){
		// Status 1023 records the task as finished locally, as success does; any other code leaves
		// it unfinished.
		if (NetUtility.GetStatusCode(jsonData) == 1023){
			PlayerInfo.GetInstance().AddFinishedTask(task_.GetID());
		}
		TaskManager.GetInstance().ShowFirstPayIcon();
		OnClose();
	}

	public void OnClose(){
		End();
	}

	/// <summary>
	/// Parents a new reward view under the next free slot; once currentSloatIndex_ reaches
	/// MAX_SLOT, further items are ignored.
	/// </summary>
	private void AddRewardItem(KnapsackItem k){
		if (currentSloatIndex_ >= MAX_SLOT)
			return;

		StoryRewardController storyReward = StoryRewardController.Create(k);
		NGUIUtility.SetParent(storyReward.gameObject,slotObjs[currentSloatIndex_]);
		++currentSloatIndex_;
	}
}
