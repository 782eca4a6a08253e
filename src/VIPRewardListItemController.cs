/*
 * Shows one VIP level's gift. Init sets the labels, Refresh picks the button state (claimed,
 * claimable or pay), and RefreshUI fills up to six reward slots from the level's item configs.
 * OnReward either opens the shop, warns about coins, or sends the claim request. On success it
 * shows reward tips, asks for a basic data resync, and then refreshes the button state.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJson;

public class VIPRewardListItemController : MonoBehaviour
{
	public UILabel levelLabel;
	public UILabel titleLabel;
	public GameObject buttonObj;
	public GameObject buttonOffObj;
	public UILabel buttonLabel;
	
	private int currentSloatIndex_ = 0;
	private int rewardVipLevel_ = 0;
	
	private static string GUI_PATH = "GUI/User/VIPRewardListItem";
	
	public GameObject[] slotObjs = new GameObject[MAX_SLOT];
	private static int MAX_SLOT = 6;
	
	private List<StoryRewardController> rewardItems_ = new List<StoryRewardController>();
	
	public static VIPRewardListItemController Create(int vipLevel,GameObject parent)
	{
		GameObject itemObj = Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		NGUIUtility.SetParent(itemObj,parent);
		itemObj.transform.localPosition = NGUIUtility.GetRefineVec(itemObj.transform.localPosition,Vector3Flag.z,-1);
		
		VIPRewardListItemController controller = itemObj.GetComponent<VIPRewardListItemController>();
		controller.Init(vipLevel);
		return controller;
	}
	
	private void Init(int vipLevel)
	{
		rewardVipLevel_ = vipLevel;
		
		levelLabel.text = rewardVipLevel_.ToString();
		titleLabel.text = string.Format(LanguageManager.GetInstance().GetText("dialog_vip_gift_content_title"),rewardVipLevel_);
		
		Refresh();
		RefreshUI();
	}
	
	private void Refresh()
	{
		// Three states: reached and claimed shows the dimmed off button; reached and unclaimed
		// hides the off button; not reached shows the pay button.
		if (rewardVipLevel_ <= PlayerInfo.GetInstance().GetVipLevel()) // 达到vip条件
		{
			if (PlayerInfo.GetInstance().ContainsVipReward(rewardVipLevel_)) // 领取过该vip礼包
			{
				NGUITools.SetActive(buttonObj,false);
				NGUITools.SetActive(buttonOffObj,true);
				buttonLabel.text = LanguageManager.GetInstance().GetText("dialog_label_got_reward");
				buttonLabel.alpha = 0.8f;
			}
			else
			{
				NGUITools.SetActive(buttonOffObj,false);
				buttonLabel.text = LanguageManager.GetInstance().GetText("dialog_button_get_reward");
			}
		}
		else
		{
			NGUITools.SetActive(buttonObj,true);
			NGUITools.SetActive(buttonOffObj,false);
			buttonLabel.text = LanguageManager.GetInstance().GetText("dialog_vip_button_pay_title");
		}		
	}
	
	private void RefreshUI()
	{
		// Levels outside 1 to max get no slots. A level with no item list gets the off button and
		// no rewards.
		if (rewardVipLevel_ > 0 && rewardVipLevel_ <= PlayerManager.GetInstance().GetMaxVipLevel())
		{
			List<VipItemConfig> items = PlayerManager.GetInstance().GetVipItemConfigs(rewardVipLevel_);
			if(items == null)
			{
				NGUITools.SetActive(buttonObj,false);
				NGUITools.SetActive(buttonOffObj,true);
				return;
			}
			
			foreach(VipItemConfig item in items)
			{
				KnapsackItem reward = item.ToKnapsackItem();
				if (reward != null)
				{
					AddRewardSlot(reward);
				}
			}			
		}
	}
	
	private void AddRewardSlot(KnapsackItem k)
	{
		// Only the first MAX_SLOT (six) convertible rewards get a slot; later ones are not shown.
		if(currentSloatIndex_ >= MAX_SLOT)
		{
			return;
		}
		
		StoryRewardController storyReward = StoryRewardController.Create(k);
		NGUIUtility.SetParent(storyReward.gameObject,slotObjs[currentSloatIndex_]);
		currentSloatIndex_ ++;
	}
		
	public void OnReward()
	{
		if (rewardVipLevel_ <= 0)
		{
			return;
		}
		
		// A level above the player's opens the shop on top of this panel, with no open or close
		// animation.
		if (rewardVipLevel_ > PlayerInfo.GetInstance().GetVipLevel())
		{
			ShopController controller = ShopController.Create();
			controller.RemoveCloseAnimation();
			controller.RemoveOpenAnimation();
            controller.SetIsHideMaskLayer(false);
			
			return;
		}
		
		List<VipItemConfig> items = PlayerManager.GetInstance().GetVipItemConfigs(rewardVipLevel_);
		foreach(VipItemConfig item in items)
		{
			// The first coin reward that hits a limit decides the outcome: a full coin store stops
			// with a tip, while one that would become full asks for confirmation, and the claim is
			// sent only if the player confirms.
			if (item.IsRewardCoin() && PlayerInfo.GetInstance().IsCoinFull())
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
				return;
			}
			else if(item.IsRewardCoin() && item.ToKnapsackItem().GetItemType()==KnapsackType.Coin && PlayerInfo.GetInstance().IsCoinWillFull(item.GetNum()))
			{
				UIConfirmController.CreateWithText(RequestReward,null,LanguageManager.GetInstance().GetText("dialog_coin_warning_nearfull"));
				return;
			}
		}
		RequestReward(this.gameObject);
	}
	
	public void End()
	{
		// Unparenting before Destroy removes the row from the grid at once, because Destroy only
		// takes effect at the end of the frame. A reposition in the same frame then skips it.
		transform.parent = null;
		Object.Destroy(gameObject);
	}

	private void RequestReward(GameObject go)
    {
        // Command 20007 carries the VIP level to claim; OnGetRewardSuccess runs when the server
        // replies.
        SocketNetCommand vipReward = new SocketNetCommand(20007, OnGetRewardSuccess);
        vipReward.AddField("vipLevel", rewardVipLevel_);
        SocketManager.GetInstance().Send(vipReward);
    }
	
	private void OnGetRewardSuccess(JsonValue jsonData)
    {
		if (rewardVipLevel_ > 0)
		{
	        List<VipItemConfig> items = PlayerManager.GetInstance().GetVipItemConfigs(rewardVipLevel_);
			foreach(VipItemConfig item in items)
			{
				// Items marked for display are skipped here; tips are shown only for unmarked
				// items that convert to a knapsack item.
				if (item.IsDisplay())
				{
					Debug.Log("IsDisplay:"+item.IsDisplay());
					continue;
				}
				
				KnapsackItem reward = item.ToKnapsackItem();
	            if (reward != null)
	            {					
					AddTipMessage(reward);
				}
			}
		}
		
		// After the tips, command 20004 asks for basic data. Refresh then runs on that data, so
		// the button shows the claimed state.
		SocketNetCommand syncBasicData = new SocketNetCommand(20004, OnSyncBasicData);
		SocketManager.GetInstance().Send(syncBasicData);
    }
	
	private void OnSyncBasicData(JsonValue json)
    {        
		SignInInitManager.GetInstance().LoadBasicData(json);
		
		Refresh();
    }
	
	private void AddTipMessage(KnapsackItem item)
	{
		// Coin and repute tips take only the amount; books and sailor tokens take the whole item.
		// Other types show no tip.
		switch (item.GetItemType())
		{
		case KnapsackType.Coin:
			WeakTipManager.GetInstance().AddCoin(item.GetNum());
			break;
		case KnapsackType.Repute:
			WeakTipManager.GetInstance().AddRepute(item.GetNum());
			break;
		case KnapsackType.ExpBook1:
			WeakTipManager.GetInstance().AddKnapsackItem(item);
			break;
		case KnapsackType.ExpBook3:
			WeakTipManager.GetInstance().AddKnapsackItem(item);
			break;
		case KnapsackType.SailorToken:
			WeakTipManager.GetInstance().AddKnapsackItem(item);
			break;
		}
	}
}
