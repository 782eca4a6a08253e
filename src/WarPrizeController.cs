/*
 * Shows the end-of-battle result panel. Create instantiates the panel prefab and Init stores the
 * battle parameters and reward, then calls InitGUI, which builds the whole view in one pass.
 * InitGUI picks the short or long button layout from the story-battle state, fills benefit rows
 * and item slots through two running index counters, and switches between win and lose visuals.
 * The button handlers end the panel and then run the finish callback, replay the battle, or start
 * the same or the next story battle.
 */
using UnityEngine;
using Holoville.HOTween;

/**
 * 战斗奖励展示
 */

public class WarPrizeController : UIRootComponent
{
    //资源
    private readonly static string GUI_PATH = "GUI/Warfare/WarPrizePanel";

	//总共6个奖励位置
	private const int MAX_SLOT = 6;
	//4个label
	private const int MAX_LABEL = 4;

	/// <summary>
	/// AddLabel passes each row caption through this format, so a caption "Coin" is shown as
	/// "Coin:".
	/// </summary>
	private const string  LABEL_FORMAT = "{0}:";
	/// <summary>
	/// These are the child names that AddLabel looks up under each benefit row object, one for the
	/// caption and one for the amount.
	/// </summary>
	private const string LABEL_NAME = "Label";
	private const string VALUE_NAME = "Value";

	//win
	public GameObject winBgObj;
	public Transform shineTrans;
	public GameObject winContentObj;
	public Transform winContentLabelTrans;
	public Transform contentSecPointTrans;

	//tips
	public GameObject failBgObj;
	public GameObject tipContentObj;
	public Transform tipALabelTrans;
	public Transform tipBLabelTrans;
	public Transform tipCLabelTrans;
	public Transform tipDLabelTrans;

	//button
	public Transform replayButtonTrans;
	public Transform closeButtonTrans;

	public Transform replayButtonTrans_long;
	public Transform closeButtonTrans_long;

	public Transform nextButtonTrans;
	public Transform againButtonTrans;

	public GameObject layoutShort;
	public GameObject layoutLong;
	public GameObject againButtonOb;
	public GameObject nextButtonOb;

	public GameObject rewardObj;
	public GameObject layoutAnchor;

	/// <summary>
	/// Rows are filled in order from index 0; contentVts is indexed by the index of the last filled
	/// row, with x as the first row's position and y as the step between rows.
	/// </summary>
	public GameObject[] contentObjs = new GameObject[MAX_LABEL];	//benifit content
	public Vector2[] contentVts = new Vector2[MAX_LABEL];			//benifit vector

	/// <summary>
	/// Item slots are filled in order; slotVts entry 0 holds start and spacing for the long layout,
	/// entry 1 for the short layout.
	/// </summary>
	public GameObject[] slotObjs = new GameObject[MAX_SLOT];		//extra reward
	public Vector2[] slotVts = new Vector2[MAX_LABEL];				//slot vector

	private BattleParams battleParams_;

	/// <summary>
	/// Next free benefit row and next free item slot; both start at zero on a fresh instance and
	/// only grow while InitGUI runs.
	/// </summary>
	private int currentLabelIndex_;
	private int currentSloatIndex_;

	private bool isWin_;
	private RewardInfo reward_;
    private bool isQuickBattle_;
    /// <summary>
    /// Invoked by OnClose for non-quick battles; Init sets it to BackToShipScene.
    /// </summary>
    private SystemDelegate.VoidDelegate finishCallback_;

    public static WarPrizeController Create(BattleParams battleParams, RewardInfo reward)
    {
        // A normal battle, so closing the panel runs the finish callback.
        return Create(battleParams, reward, false);
    }

    //如果是快速战斗 则不进入船舱
	public static WarPrizeController Create(BattleParams battleParams, RewardInfo reward,bool isQuickBattle)
	{
		// The loaded prefab is cloned and its controller is initialised before returning, so the
		// caller receives a fully built panel.
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		WarPrizeController controller = go.GetComponent<WarPrizeController>();

		controller.Init(battleParams, reward,isQuickBattle);
		return controller;
	}

    public void Init(BattleParams battleParams, RewardInfo reward, bool isQuickBattle)
    {
        isWin_ = battleParams.isWin_;
        battleParams_ = battleParams;
        reward_ = reward;
        isQuickBattle_ = isQuickBattle;

        InitGUI();

        // Assigned after InitGUI and overwriting any earlier value, so SetFinishCallback only
        // takes effect when called after Create or Init.
        finishCallback_ = this.BackToShipScene;
    }

    public void SetFinishCallback(SystemDelegate.VoidDelegate finishCallback)
    {
        finishCallback_ = finishCallback;
    }

	public void ReLayOut(bool isLongLayout)
	{
		float x = 0f;
		float d = 0f;
		if (isLongLayout)
		{
			// Both layouts use the same formula: slot i is placed at x + d * i, and only the y
			// position is kept.
			x = this.slotVts[0].x;
			d = this.slotVts[0].y;
		}
		else
		{
			x = this.slotVts[1].x;
			d = this.slotVts[1].y;
		}

		
		for (int i = 0; i < MAX_SLOT; i++)
		{
			Vector3 v = this.slotObjs[i].transform.localPosition;
			// For example, with x = -200 and d = 80, slot 3 is placed at -200 + 80 * 3 = 40.
			v.x = x + d * i;

			this.slotObjs[i].transform.localPosition = v;
		}
	}

	public void ReWinAnchor(bool isWin)
	{
		Vector3 v = this.layoutAnchor.transform.localPosition;
		if (!isWin)
		{
			v.y = 0;
		}
		else
		{
			// After a won attack the whole layout is lowered by 25 units; otherwise it sits at y =
			// 0.
			v.y = -25f;
		}

		this.layoutAnchor.transform.localPosition = v;
	}

	public void ReContentPosition(int num)
	{
		// InitGUI passes -1 when no benefit row was added, so the clamp falls back to
		// contentVts[0].
		if (num < 0)
		{
			num = 0;
		}

		// Chosen by the last row's index, so the spacing fits the number of visible rows: two rows
		// give num 1 and use contentVts[1].
		float x = this.contentVts[num].x;
		float d = this.contentVts[num].y;
		
		for (int i = 0; i < MAX_LABEL; i++)
		{
			Vector3 v = this.contentObjs[i].transform.localPosition;
			v.x = x + d * i;
			
			this.contentObjs[i].transform.localPosition = v;
		}
	}

	private void InitGUI()
	{
		// The anchor follows BattleManager's last attack result, not the isWin_ flag copied from
		// battleParams.
		ReWinAnchor(BattleManager.GetInstance().IsLastAttackWin());

		//更新按钮
		if (BattleManager.GetInstance().IsLastBattleInStory(true) && GuideManager.GetInstance().IsPureWorking() == false)
		{
			// Story battles outside the pure guide state get the long layout with the again and
			// next buttons.
			NGUITools.SetActive(this.layoutShort, false);
			NGUITools.SetActive(this.layoutLong, true);

			//显示整体相关的信息
			ReLayOut(true);
			//剧情战完了，胜利
			if (BattleManager.GetInstance().IsEndStory() && BattleManager.GetInstance().IsLastAttackWin())
			{
				// A finished and won story falls back to the short layout, undoing the switch just
				// made above.
				NGUITools.SetActive(this.layoutShort, true);
				NGUITools.SetActive(this.layoutLong, false);
				//显示整体相关的信息
				ReLayOut(false);
			}

			if (!BattleManager.GetInstance().IsLastAttackWin())
			{
				// Only one of the two story buttons stays visible: again after a loss, next after
				// a win.
				NGUITools.SetActive(this.nextButtonOb, false);
			}
			else
			{
				NGUITools.SetActive(this.againButtonOb, false);
			}
		}
		else
		{
			NGUITools.SetActive(this.againButtonOb, false);
			NGUITools.SetActive(this.nextButtonOb, false);

			NGUITools.SetActive(this.layoutShort, true);
			NGUITools.SetActive(this.layoutLong, false);
			//显示整体相关的信息
			ReLayOut(false);
		}

		// These default captions are then set once more below; the quick-battle branch changes
		// only the short close button to the close text.
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_next_fight"), this.nextButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_again_fight"), this.againButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_replay"), this.replayButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"), this.closeButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_replay"), this.replayButtonTrans_long);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"), this.closeButtonTrans_long);

        if (isQuickBattle_)
        {
            // Quick battles hide the replay button's parent and move the close button's parent to
            // x = 0.
            NGUITools.SetActive(replayButtonTrans.parent.gameObject, false);
            Vector3 v = closeButtonTrans.parent.transform.localPosition;
            v.x = 0;
            closeButtonTrans.parent.transform.localPosition = v;

            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_replay"), this.replayButtonTrans);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), this.closeButtonTrans);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_replay"), this.replayButtonTrans_long);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"), this.closeButtonTrans_long);
        }
        else
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_replay"), this.replayButtonTrans);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"), this.closeButtonTrans);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_replay"), this.replayButtonTrans_long);
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"), this.closeButtonTrans_long);
        }

		bool hasBenifit = false;

		// Starts at -1 and grows by one per added row, so it ends as the index of the last row;
		// coin plus exp, for example, gives 1.
		int labelNum = -1;

        // 金币
        if (reward_.GetCoin() > 0)
        {
            labelNum += 1;
            // Only positive amounts add a row; each row gets its caption, amount and a color from
            // ColorsFactory.
            AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_coin"), reward_.GetCoin(), ColorsFactory.GetInstance().warPrizeColorCoin);
            hasBenifit = true;
        }

        // 声望
        if (reward_.GetRepute() > 0)
        {
            labelNum += 1;
            AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_repute"), reward_.GetRepute(), ColorsFactory.GetInstance().warPrizeColorRepute);
            hasBenifit = true;
        }

        // 勋章
        if (reward_.GetFame() > 0)
        {
            labelNum += 1;
            AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_fame"), reward_.GetFame(), ColorsFactory.GetInstance().warPrizeColorFame);
            hasBenifit = true;
        }

        // 勋章
        if (reward_.GetCostFame() > 0)
        {
            labelNum += 1;
            // A fame cost is shown as a positive number under its own caption, with the same color
            // as fame gained.
            AddLabel(LanguageManager.GetInstance().GetText("dialog_label_reduce_fame"), reward_.GetCostFame(), ColorsFactory.GetInstance().warPrizeColorFame);
            hasBenifit = true;
        }

        // 经验
        if (reward_.GetExp() > 0)
        {
            labelNum += 1;
            AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_exp"), reward_.GetExp(), ColorsFactory.GetInstance().warPrizeColorExp);
            hasBenifit = true;
        }

		Debug.Log("message : object" + labelNum);
		//新坐标
		this.ReContentPosition(labelNum);

		//赢得字样
		NGUITools.SetActive(this.winContentObj, hasBenifit);

		// 物品, 最多只支持6个
		if (reward_.HasExtraItems())
		{
			// Items are placed into slots in list order; AddRewardSlot logs and skips any beyond
			// the sixth.
			NGUITools.SetActive(this.rewardObj, true);
			
			//奖励物品
			if (reward_.HasExtraItems())
			{
                foreach (KnapsackItem k in reward_.GetItems())
				{
					AddRewardSlot(k);
				}
			}
		}
		else
		{
			// Without items, the reward area is hidden and the benefit block is moved to the
			// position of contentSecPointTrans.
			NGUITools.SetActive(this.rewardObj, false);
            //位置替换
            this.winContentObj.transform.localPosition = this.contentSecPointTrans.localPosition;
		}

		if (this.isWin_)
		{
			// On a win the shine transform tweens from a z rotation of 720 degrees back to its own
			// rotation over 8 seconds, linearly, restarting without end.
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);

			//胜利
			NGUITools.SetActive(this.winBgObj, true);

			//旋转shine
			HOTween.From(this.shineTrans, 8f, new TweenParms().Prop("rotation", new Vector3(0f, 0f, 720f))
			                                                  .Ease (EaseType.Linear)
			                                                  .Loops (-1, LoopType.Restart)).Play();

			//fail
			NGUITools.SetActive(this.failBgObj, false);
			//fail content
			NGUITools.SetActive(this.tipContentObj, false);
		}
		else
		{
			// On a loss the fail background and the four tip labels are shown instead.
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Lose);

			//fail gui
			NGUITools.SetActive(this.winBgObj, false);
			NGUITools.SetActive(this.failBgObj, true);
			NGUITools.SetActive(this.tipContentObj, true);


			//失败tips
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_a_notify"), this.tipALabelTrans);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_b_notify"), this.tipBLabelTrans);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_c_notify"), this.tipCLabelTrans);
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_war_tip_d_notify"), this.tipDLabelTrans);
		}

		// For occupyVideo battles the benefit block shows an occupy-specific win or fail message
		// and is forced visible, whatever the rewards were.
		if (battleParams_.battleSourceType_ == BattleSourceType.occupyVideo)
		{
			NGUIUtility.SetLabelText(this.isWin_ ? LanguageManager.GetInstance().GetText("dialog_war_occupy_win_notify") : LanguageManager.GetInstance().GetText("dialog_war_occupy_fail_notify"), this.winContentLabelTrans);
			NGUITools.SetActive(this.winContentObj, true);
		}
		else
		{
			//如果没有收益
			if (!hasBenifit)
			{
				// With no reward rows, the block shows a plain win or fail message instead of
				// staying hidden.
				NGUIUtility.SetLabelText(this.isWin_ ? LanguageManager.GetInstance().GetText("dialog_war_win_notify") : LanguageManager.GetInstance().GetText("dialog_war_failed_notify"), this.winContentLabelTrans);
				NGUITools.SetActive(this.winContentObj, true);
			}
		}
	}

	//关闭回调
	public void OnClose(GameObject target)
	{
		//销毁自身
		this.End();

        // 快速战斗不回船舱
        if (!isQuickBattle_)
        {
            // Runs after End(); in quick battles no callback runs, so the default return to the
            // ship scene is skipped.
            finishCallback_();
        }    
    }

	/// <summary>
	/// Starts the replay first, then ends this panel.
	/// </summary>
	public void OnReplay(GameObject target)
	{
		//播片
		BattleManager.GetInstance().ReplayAgain();

		//销毁自身
		this.End();
	}

	//再战
	public void OnAgain()
	{
		// Restarts BattleManager's current story battle; this panel is not ended here.
		BattleManager.GetInstance().StartStoryBattle(BattleManager.GetInstance().GetStory());
    }

	//下战
	public void OnNext()
	{
        // Looks up the next story by id through TranscriptManager and starts it.
        BattleManager.GetInstance().StartStoryBattle(TranscriptManager.GetInstance().GetStory(BattleManager.GetInstance().GetNextStoryId()));
    }

    private void BackToShipScene()
    {
        GameManager.GetInstance().SceneToShipOutSide();
    }

	private void AddLabel(string label, int val, Color color)
	{
		// At most four rows are filled; extra calls only log and return.
		if (this.currentLabelIndex_ >= MAX_LABEL)
		{
			Debug.Log("[WarPrizeController] out of range label slot");
			return;
		}

		// FindChild looks for a direct child with the given name in this row.
		Transform labelTrans = this.contentObjs[this.currentLabelIndex_].transform.FindChild(LABEL_NAME);
		Transform valueTrans = this.contentObjs[this.currentLabelIndex_].transform.FindChild(VALUE_NAME);

		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, label), labelTrans);
		NGUIUtility.SetLabelText(val.ToString(), valueTrans);
		NGUIUtility.SetLabelColor(color, valueTrans);

		this.currentLabelIndex_++;
	}
	
	private void AddRewardSlot(KnapsackItem k)
	{
		// At most six slots are filled; further items are logged and skipped.
		if (this.currentSloatIndex_ >= MAX_SLOT)
		{
			Debug.Log("[WarPrizeController] out of range slot");
			return;
		}

		// The item view is built inside the current slot object.
		GUIHelpManager.GetInstance().CreateKnapsackInfoItem(k, this.slotObjs[this.currentSloatIndex_]);

		this.currentSloatIndex_++;
	}
}
