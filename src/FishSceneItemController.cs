/*
 * One entry in the fishing scene list, built from a FishSceneConfig and split into left, center
 * and right sections. Create instantiates the row and Init fills the static texts from the config;
 * RefreshRank must then be called with current and last-week rank data to show play counts,
 * scores, any saved game and the last-week champion panel. The start button either submits a
 * finished saved game through FishCommitHelper or hands the row to the list's callback, and the
 * champion reward is claimed with a socket command whose replies update isOpen_ and isReceived_
 * and switch the right section back to the best score.
 */
using MiniJson;
using UnityEngine;

public class FishSceneItemController : MonoBehaviour
{
	/// <summary>
	/// Callback from the list owner; it receives this row when the start button is pressed without
	/// a finished saved game.
	/// </summary>
	public delegate void FishSceneDelegate(FishSceneItemController item);
	
	[System.Serializable]
	public class LeftSide
	{
		public UILabel sceneNameTxt;
		
		public UILabel rewardIntroLabel;
		
		public RewardNumIntro rewardNumIntro;
		
		public UISprite bg;
		
		public UILabel sceneIntroLabel;
		
		public UILabel availableLabel;
		
		/// <summary>
		/// Clears only the availability text; the other left labels are overwritten by InitItems.
		/// </summary>
		public void InitNull()
		{
			this.availableLabel.text = string.Empty;
		}
	}
	
	[System.Serializable]
	public class CenterSide
	{
		public UILabel bestScoreLabel;
		
		public UILabel myScoreLabel;
		
		public UILabel startFishLabel;
		
		public UISprite bestIcon;
		
		public UILabel bestNameTxt;
		
		public UILabel bestScoreTxt;
		
		public UILabel myScoreTxt;
		
		public GameObject nullIcon;
		
		/// <summary>
		/// Shows the placeholder icon in place of the best player's icon and blanks all three score
		/// texts; RefreshRank calls it again when the rank row has no icon.
		/// </summary>
		public void InitNull()
		{
			this.nullIcon.SetActive(true);
			this.bestIcon.gameObject.SetActive(false);
			this.bestNameTxt.text = string.Empty;
			this.bestScoreTxt.text = string.Empty;
			this.myScoreTxt.text = string.Empty;
		}
	}
	
	[System.Serializable]
	public class RightSide
	{
		public UILabel rewardLabel;
		
		public RewardNumIntro rewardNumIntro;
		
		public GameObject bestScoreObj;
		
		public UILabel bestScoreLabel;
		
		public UILabel bestScoreTxt;
		
		public UILabel bestNameTxt;
		
		public RobBtnAnimation rewardBtnAnim;
		
		public UILabel rewardGetLabel;
		
		public void InitNull()
		{
			this.rewardLabel.text = string.Empty;
			this.bestNameTxt.text = string.Empty;
			this.bestScoreTxt.text = string.Empty;
		}
	}
	
	[System.Serializable]
	public class RewardNumIntro
	{
		public GameObject rewardObj;
		
		public UILabel diamondTxt;
		
		public UILabel coinTxt;
		
		public void Refresh(int coin, int diamond)
		{
			// Coins go through CurrencyUtility.CutDownNum for display, while diamonds print in
			// full.
			coinTxt.text = CurrencyUtility.CutDownNum(coin);
			diamondTxt.text = diamond.ToString();
		}
	}
	
	public LeftSide leftSide;
	
	public CenterSide center;
	
	public RightSide rightSide;
	
	private FishSceneConfig fishSceneConfig_;
	
	private FishRankData rankData_;
	
	private FishLastWeekRank lastWeekRank_;
	
	/// <summary>
	/// True while the reward button is in its opened state, so repeated RefreshRank calls do not
	/// replay OpenDirect.
	/// </summary>
	private bool isOpen_ = false;
	
	private FishInfo fishInfo_;
	
	/// <summary>
	/// Availability text from the last RefreshRank, restored after a saved game is submitted so the
	/// label no longer shows the running-game text.
	/// </summary>
	private string availableTxt_;
	
	private FishSceneDelegate callback_;
	
	public static FishSceneItemController Create(GameObject preItemObj, FishSceneConfig fishSceneConfig, FishSceneDelegate callback, GameObject parent)
	{
		GameObject itemObj = (GameObject)GameObject.Instantiate(preItemObj);
		NGUIUtility.SetParent(itemObj, parent);
		
		Vector3 pos = itemObj.transform.localPosition;
		// z is forced to -1 after parenting, overriding the prefab's local z.
		pos.z = -1;
		itemObj.transform.localPosition = pos;
		
		FishSceneItemController item = itemObj.GetComponent<FishSceneItemController>();
		item.Init(fishSceneConfig, callback);
		return item;
	}
	
	public void Init(FishSceneConfig fishSceneConfig, FishSceneDelegate callback)
	{
		this.callback_ = callback;
		this.fishSceneConfig_ = fishSceneConfig;
		this.InitItems();
	}
	
	/// <summary>
	/// Resets each section to its empty state before filling texts, so rerunning it wipes
	/// rank-dependent content.
	/// </summary>
	public void InitItems()
	{
		this.leftSide.InitNull();
		this.leftSide.sceneNameTxt.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetSceneName(this.fishSceneConfig_.id_));
		this.leftSide.rewardIntroLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_reward_intro");
		this.leftSide.rewardNumIntro.Refresh(this.fishSceneConfig_.addCoin_, this.fishSceneConfig_.addMoney_);
		NGUIUtility.SetSprite(GlobalConfig.GetSceneImage(this.fishSceneConfig_.id_), this.leftSide.bg.transform);
		this.leftSide.availableLabel.text = string.Empty;
		this.leftSide.sceneIntroLabel.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetSceneIntro(this.fishSceneConfig_.id_));
		
		this.center.InitNull();
		this.center.bestScoreLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_high_score");
		this.center.myScoreLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_score");
		this.center.startFishLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_start_btn");
		
		this.rightSide.InitNull();
		this.rightSide.bestScoreLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_score");
		this.rightSide.rewardNumIntro.Refresh(this.fishSceneConfig_.addCoin_, this.fishSceneConfig_.addMoney_);
		this.rightSide.rewardGetLabel.text = LanguageManager.GetInstance().GetText("arena_reward_btn");
	}
	
	/// <summary>
	/// Both arguments are dereferenced without a null check, so the owner must pass a row for this
	/// scene.
	/// </summary>
	public void RefreshRank(FishRankData rankData, FishLastWeekRank lastWeekRank)
	{
		this.lastWeekRank_ = lastWeekRank;
		this.rankData_ = rankData;
		
		// With plays left the label shows the remaining count; at zero it shows the cost of one
		// more play, which the config derives from how many have already been bought.
		if(rankData.availableCount_ > 0)
		{
			string text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_remain"), rankData.availableCount_);
			this.leftSide.availableLabel.text = text;
			this.availableTxt_ = text;
		}
		else
		{ 
			string buyText = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_extra_require"), this.fishSceneConfig_.GetCountCostMoney(rankData.buyCount_));
			this.leftSide.availableLabel.text = buyText;
			this.availableTxt_ = buyText;
		}
		
		int sceneId = this.fishSceneConfig_.id_;
		// A saved game for this scene overrides the availability label; both branches set the same
		// running text, but the button reads continue for an unfinished game and send result for a
		// finished one.
		this.fishInfo_ = FishRankManager.GetInstance().GetFishInfoById(sceneId);
		if(this.fishInfo_ != null)
		{
			if(!this.fishInfo_.IsFinish())
			{
				this.leftSide.availableLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_running");
				this.center.startFishLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_continue_btn");
			}
			else 
			{
				this.leftSide.availableLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_running");
				this.center.startFishLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_send_result_btn_name");
			}
			
		}
		
		// An icon id of 0 shows the placeholder instead; the name, icon and scores below are
		// written either way.
		if(rankData.icon_ != 0)
		{
			this.center.nullIcon.SetActive(false);
			this.center.bestIcon.gameObject.SetActive(true);
		}
		else
		{
			this.center.InitNull();
		}
		CSNameIconHelper helper = new CSNameIconHelper();
		helper.SetName(rankData.name_, rankData.nobility_, this.center.bestNameTxt.transform, false);
		helper.SetIcon(rankData.icon_, this.center.bestIcon.transform, false);
		this.center.myScoreTxt.text = rankData.myScore_.ToString();
		this.center.bestScoreTxt.text = rankData.fishScore_.ToString();
		
		// The reward button opens only when the current user is last week's champion and has not
		// collected yet; otherwise the right side shows last week's best score.
		if(lastWeekRank.id_ == PlayerInfo.GetInstance().GetUserId() && !lastWeekRank.isReceived_)
		{
			if(!this.isOpen_)
			{
				this.rightSide.rewardNumIntro.rewardObj.SetActive(true);
				this.rightSide.bestScoreObj.SetActive(false);
				this.rightSide.rewardBtnAnim.OpenDirect();
				this.isOpen_ = true;
			}
		}
		else
		{
			this.OnShowBestScore();
		}
		
		// The label depends only on champion status, so a champion who already collected still
		// sees the reward wording.
		if(lastWeekRank.id_ == PlayerInfo.GetInstance().GetUserId())
		{
			this.rightSide.rewardLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_champion_reward");
		}
		else
		{
			this.rightSide.rewardLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_champion_intro");
		}
	}
	
	public void OnButtonDown(GameObject sender)
	{
		// A finished saved game is submitted here instead of starting a new one; an unfinished one
		// goes to the callback like a fresh start.
		if(this.fishInfo_ != null && this.fishInfo_.IsFinish())
		{
			FishCommitHelper helper = new FishCommitHelper(fishInfo_, PlayerInfo.GetInstance().GetUserId());
			helper.SetFinishCallback(FinishCommit);
			helper.Send(null);
		}
		else
		{		
			if(this.callback_ == null)
			{
				return;
			}
			
			this.callback_(this);
		}
	}
	
	/// <summary>
	/// Status 0 is success: a returned score is copied into the reply as addCoin before
	/// NetUtility.ProcessCurrency handles it, and the own-score text changes only if that score
	/// beats the stored one. Whatever the status, the saved game is dropped from this row and the
	/// button and availability texts return to their pre-game state.
	/// </summary>
	private void FinishCommit(JsonValue json)
	{
		int statusCode = NetUtility.GetStatusCode(json);
		if(statusCode == 0)
		{
			if(!json.Get("score").IsNull())
			{
				int score = json.Get("score").GetInt();
				json.Add("addCoin", score);
				if(this.rankData_.myScore_ < score)
				{
					this.center.myScoreTxt.text = score.ToString();
				}
			}
			NetUtility.ProcessCurrency(json, true);
		}
		this.fishInfo_ = null;
		this.center.startFishLabel.text = LanguageManager.GetInstance().GetText("dialog_fish_start_btn");	
		this.leftSide.availableLabel.text = this.availableTxt_;
	}
	
	public void OnRequstReward()
	{
		// Ignores the request unless the user is the champion who has not collected, and shows a
		// tip instead while the coin balance is full.
		if(this.lastWeekRank_.id_ != PlayerInfo.GetInstance().GetUserId() || this.lastWeekRank_.isReceived_)
		{
			return;
		}
		
		if(PlayerInfo.GetInstance().IsCoinFull())
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
			return;
		}
		
		
		// The request carries the user id and scene id; success goes to OnReward and failure to
		// OnRewardFail.
		SocketNetCommand command = new SocketNetCommand(22205, OnReward, OnRewardFail);
		command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
		command.AddField("sceneId", this.fishSceneConfig_.id_);
		SocketManager.GetInstance().Send(command);
	}
	
	public int GetSceneId()
	{
		return this.fishSceneConfig_.id_;
	}
	
	public FishSceneConfig GetSceneConfig()
	{
		return this.fishSceneConfig_;
	}
	
	public void OnReward(JsonValue json)
	{
		NetUtility.ProcessCurrency(json, true);
		// The button animates closed, the reward is marked collected locally, and the right side
		// returns to last week's best score.
		StartCoroutine(this.rightSide.rewardBtnAnim.PlayRevertAnimation());
		this.isOpen_ = false;
		this.lastWeekRank_.isReceived_ = true;
		this.OnShowBestScore();
	}
	
	public void OnRewardFail(JsonValue json)
	{
		int statusCode = NetUtility.GetStatusCode(json);
		// Only these two status codes close the reward like a success; any other failure leaves
		// the button open and the state unchanged.
		if(statusCode == 10000 || statusCode == 2200)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_arena_no_reward_info"));
			StartCoroutine(this.rightSide.rewardBtnAnim.PlayRevertAnimation());
			this.lastWeekRank_.isReceived_ = true;
			this.isOpen_ = false;
			this.OnShowBestScore();
		}
	}
	
	
	/// <summary>
	/// Swaps the right side from the reward display to last week's winner name and score; it reads
	/// lastWeekRank_, so RefreshRank must have run.
	/// </summary>
	private void OnShowBestScore()
	{
		CSNameIconHelper helper = new CSNameIconHelper();
		this.rightSide.rewardNumIntro.rewardObj.SetActive(false);
		this.rightSide.bestScoreObj.SetActive(true);
		helper.SetName(this.lastWeekRank_.name_, this.lastWeekRank_.nobility_, this.rightSide.bestNameTxt.transform, false);
		this.rightSide.bestScoreTxt.text = this.lastWeekRank_.fishScore_.ToString();
	}
		
	public void End()
	{
		// Detaching first removes the row from its parent's children at once, since Destroy only
		// takes effect at the end of the frame.
		this.transform.parent = null;
		GameObject.Destroy(this.gameObject);
	}
}
