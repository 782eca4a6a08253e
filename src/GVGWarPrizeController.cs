/*
 * Shows a GVG battle result panel from the battle log in BattleParams. Init resets the GVGManager
 * win and lose counters, and InitGUI then creates one GVGWarPrizeItem row per log entry; the rows
 * read and advance those counters in order, so the reset must come first. After the rows are
 * built, the first entry supplies both sides' area, society and member count. Each round's isWin
 * result feeds the kill counts shown for the winner and the loser. Closing ends the panel and runs
 * the callback unless the battle was a quick one.
 */
using UnityEngine;
public class GVGWarPrizeController : UIRootComponent {
	private const string GUI_PATH = "GUI/Warfare/GVGWarPrizePanel";
	public UILabel leftResultLable;
	public UILabel rightResultLable;
	public UISprite leftResultSprite;
	public UISprite rightResultSprite;
	
	public LanguageGVGTextPair titleLable;
	public GameObject replayBtn;
	public GameObject closeBtn;
	
	public UILabel attackNameLab,defendNameLab;
	public LanguageGVGTextPair attackMemberCountTxt;
	public LanguageGVGTextPair attackKillCountTxt;
	
	public LanguageGVGTextPair defendMemberCountTxt;
	public LanguageGVGTextPair defendKillCountTxt;
	
	public UIGrid uiGrid;
	
	public UILabel replayLab,closeLab;
	
	private BattleParams battleParams_;
	
	private bool isWin_;
	
	private RewardInfo reward_;
	
	private bool isQuickBattle_;
	
	private SystemDelegate.VoidDelegate finishCallback_;
	
	private  static string NAME_FORMAT = "{0}•{1}";
	
	private static string LOSE_FORMAT = "[686868]Lose[-]";
	private static string WIN_FORMAT = "[e98e3a]Win[-]";
	
	/// <summary>
	/// Defaults to a non-quick battle, so closing runs the callback.
	/// </summary>
	public static GVGWarPrizeController Create(BattleParams battleParams, RewardInfo reward){
		
		return Create(battleParams,reward,false);
	}
	
	
	public static GVGWarPrizeController Create(BattleParams battleParams, RewardInfo reward,bool isQuickBattle)
	{
		
		GameObject go = (GameObject) Instantiate(Resources.Load(GUI_PATH));
		GVGWarPrizeController controller = go.GetComponent<GVGWarPrizeController>();
		controller.Init(battleParams, reward,isQuickBattle);
		return controller;
	}
	
	public void Init (BattleParams battleParams, RewardInfo reward,bool isQuickBattle) {
		
		titleLable.Refresh ();
		
		isWin_ = battleParams.isWin_;
		
		battleParams_=battleParams;
		reward_ = reward;
		isQuickBattle_=isQuickBattle;
		GVGManager.GetInstance().ClearWinNum();
		GVGManager.GetInstance().ClearLoseNum();
		InitGUI();
		// Assigned after InitGUI, so a later SetFinishCallback replaces the return to the ship
		// scene.
		finishCallback_ = BackToShipScene;
	}
	
	public void SetFinishCallback (SystemDelegate.VoidDelegate finishCallback) {
		finishCallback_ = finishCallback;
	}
	
	private void InitGUI()
	{
		
		replayLab.text = LanguageManager.GetInstance().GetText("dialog_button_replay");
		closeLab.text = LanguageManager.GetInstance().GetText("dialog_button_close");
		
		// The sound follows the params' flag before any reversal below.
		if (isWin_) {
			
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);
			
		}else {
			
			AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Lose);
		}
		
		MiniJson.JsonValue log = battleParams_.battleData_.Get("log");
		
		// A missing or empty log stops here, leaving names, results and kill counts unset.
		if(!log.IsArray()||log.GetLength()<=0)
		{
			return;
		}
		
		// Rows are built in log order because each row compares itself with the previous entry for
		// streaks.
		for(int i=0;i<log.GetLength();i++)
		{
		
			GVGWarPrizeItem.Create(log,uiGrid.gameObject,i);
		}
		
		uiGrid.Reposition();
		
		// The reversal flag comes from BattleManager's current params, not from battleParams_. It
		// flips isWin_ for the labels and counts from here on.
		bool isRevert=BattleManager.GetInstance().GetBattleParams().isRevert_;
		
		if(isRevert)
		{
			isWin_=!isWin_;
		}
		
		MiniJson.JsonValue attackPlayerData = log.Get(0).Get("attack");
		MiniJson.JsonValue attackShipData = attackPlayerData.Get("ship");
		string attackAreaName=attackShipData.Get("areaName").GetString();
		MiniJson.JsonValue attackSocietyData = attackShipData.Get("society");
		string attackSocietyName=attackSocietyData.Get("name").GetString();
		
		int attackMemberCount= attackShipData.Get("memberCount").GetInt();
		
		// NAME_FORMAT gives "area•society", for example "A•B".
		attackNameLab.text = string.Format(NAME_FORMAT,attackAreaName,attackSocietyName);
		
		attackMemberCountTxt.Refresh(attackMemberCount.ToString());
		
		MiniJson.JsonValue defendPlayerData = log.Get(0).Get("defend");
		MiniJson.JsonValue defendShipData = defendPlayerData.Get("ship");
		
		string defendAreaName=defendShipData.Get("areaName").GetString();
		MiniJson.JsonValue defendSocietyData = defendShipData.Get("society");
		string defendSocietyName=defendSocietyData.Get("name").GetString();
		int defendMemberCount=defendShipData.Get("memberCount").GetInt();

		defendNameLab.text = string.Format(NAME_FORMAT,defendAreaName,defendSocietyName);
		defendMemberCountTxt.Refresh(defendMemberCount.ToString());
	
		if(isWin_)
		{
			leftResultLable.text = WIN_FORMAT;
			leftResultSprite.spriteName = "image_honor_tag";
			rightResultLable.text = LOSE_FORMAT;
			rightResultSprite.spriteName = "image_honor_tag2";
			
		
			// Counts the rounds the attacker lost; isWin values 1,1,0,1 give 1. The attacker's
			// kill count shows the defender's full member count.
			int winKillNum=0;
			for(int i=0;i<log.GetLength();i++)
			{
				int result=log.Get(i).Get("isWin").GetInt();
				
				if(result<1)
				{
					++winKillNum;
				}
				
			}
			
			Debug.Log("iswin kill: "+winKillNum.ToString());
			attackKillCountTxt.Refresh(defendMemberCount.ToString());
			defendKillCountTxt.Refresh(winKillNum.ToString());
			
		}else 
		{
			leftResultLable.text = LOSE_FORMAT;
			leftResultSprite.spriteName = "image_honor_tag2";
			rightResultLable.text = WIN_FORMAT;
			rightResultSprite.spriteName = "image_honor_tag";
			
			// Counts the rounds the attacker won; isWin values 0,0,1 give 1. Here the defender's
			// kill count is the attacker's member count.
			int loseKillNum=0;
			for(int i=0;i<log.GetLength();i++)
			{
				int result=log.Get(i).Get("isWin").GetInt();
				
				if(result>0)
				{
					++loseKillNum;
				}
				
			}
			Debug.Log("!iswin kill: "+loseKillNum.ToString());
			attackKillCountTxt.Refresh(loseKillNum.ToString());
			defendKillCountTxt.Refresh(attackMemberCount.ToString());

		}
		
	
	}
	
	private void OnClose(GameObject go)
	{
		
		End();
		// Quick battles close without running the callback.
		if (!isQuickBattle_)
		{
			finishCallback_();
		}
		
	}
	
	private void OnReplay(GameObject go)
	{
		
		BattleManager.GetInstance().ReplayAgain();
		End();
	}

	private void BackToShipScene() {
		GameManager.GetInstance().SceneToShipOutSide();
	}
}
