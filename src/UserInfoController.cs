/*
 * Runs the player profile panel. Create loads the prefab and Init localizes the static labels,
 * then RefreshUI fills icon, level, name, skills, battle stats and like and fame counts. The ship
 * view stays hidden until the frame after opening, when RefreshShip builds the player's ship in
 * place of a template model. Update rewrites the name label whenever the player's name changes,
 * for example after a rename. Button handlers open other panels; several also close this one with
 * a mask and no close animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserInfoController : UIRootComponent
{
	public GameObject shipContainer_;
	public Transform shipModel_;
	
	public Transform titleTrans;
	public Transform nobilityButtonTrans;
	public Transform vipButtonTrans;
	public Transform iconButtonTrans;
	public Transform closeButtonTrans;
	
	public Transform iconTrans;
	public Transform levelTrans;
	public Transform nameTrans;
	
	public Transform[] skillsTrans;
	
	public Transform hpLabelTrans;
	public Transform hpTrans;
	public Transform armorLabelTrans;
	public Transform armorTrans;
	public Transform motionLabelTrans;
	public Transform motionTrans;
	public Transform attackLabelTrans;
	public Transform attackTrans;
	public Transform hitLabelTrans;
	public Transform hitTrans;
	public Transform dodgeLabelTrans;
	public Transform dodgeTrans;
	public Transform criLabelTrans;
	public Transform criTrans;
	public Transform tenacityLabelTrans;
	public Transform tenacityTrans;
	public Transform resetNameTrans;
	
	public UILabel likeCountLabel;
	public UILabel fameCountLabel;
	
	public UILabel lbPropInfo;
	
	private SuitShipRotate shipRotate_;
	
	/// <summary>
	/// Filled by RefreshUI and read by OnShowSkill; its values fill the skill sprites in
	/// enumeration order, and its keys are the slot indices parsed from button names.
	/// </summary>
	private Dictionary<int,int> selectedSkills_;
	
	/// <summary>
	/// Starts empty, so the first Update rewrites the name even though RefreshUI already set it;
	/// after that it changes only when the player's name does.
	/// </summary>
	private string lastName_ = string.Empty;
	
	private static string GUI_PATH = "GUI/User/UserInfoPanel";
	
	/// <summary>
	/// Appends a colon to each localized stat name, e.g. "HP" becomes "HP:".
	/// </summary>
	protected static string LABEL_FORMAT = "{0}:";
	
	public static UserInfoController Create()
	{		
		GameObject parent = Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		UserInfoController controller = parent.GetComponent<UserInfoController>();
		controller.Init();
		return controller;
	}
	
	private void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_userinfo_title"),titleTrans);
		
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("user_attr_hp")),hpLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("user_attr_armor")),armorLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("user_attr_motion")),motionLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("user_attr_attack")),attackLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("user_attr_hit")),hitLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("user_attr_dodge")),dodgeLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("user_attr_crit")),criLabelTrans);
		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("user_attr_tenacity")),tenacityLabelTrans);
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"),closeButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_vip"),vipButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_nobility"),nobilityButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_icon_select_title"),iconButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dilog_reset_name_title"),resetNameTrans);
		
		lbPropInfo.text = LanguageManager.GetInstance().GetText(LanguageTitlesKey.dialog_user_battleinfo_panel_name.ToString());
		
		RefreshUI();
		// The ship container is hidden here and shown by RefreshShip on the next frame, so the new
		// model appears only after it has been placed.
		shipContainer_.SetActive(false);
	}
	
	public override void NextFrame()
	{
		RefreshShip();
	}
	
	void Update()
	{
		if(PlayerInfo.GetInstance().GetUserName() != lastName_)
		{
			CSNameIconHelper helper = new CSNameIconHelper();
			helper.SetName(PlayerInfo.GetInstance().GetUserName(),PlayerInfo.GetInstance().GetNobilityLevel(),nameTrans,false);
			lastName_ = PlayerInfo.GetInstance().GetUserName();
		}
	}
	
	private void RefreshUI()
	{
		NGUIUtility.SetSprite(GlobalConfig.GetPhotoNameById(PlayerInfo.GetInstance().GetIcon()),iconTrans,false);
		NGUIUtility.SetLabelText(PlayerInfo.GetInstance().GetLevel().ToString(),levelTrans);
		
	    CSNameIconHelper helper = new CSNameIconHelper();
		helper.SetName(PlayerInfo.GetInstance().GetUserName(),PlayerInfo.GetInstance().GetNobilityLevel(),nameTrans,false);
				
		selectedSkills_ = PlayerInfo.GetInstance().GetSelectedSkills();
		
		int i =0;
		// The i-th dictionary value goes into skillsTrans[i], so skillsTrans needs at least as
		// many entries as there are selected skills.
		foreach(int skill in selectedSkills_.Values)
		{	
			UISprite skillSprite = skillsTrans[i].GetComponent<UISprite>();
			NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(skill),skillsTrans[i]);
			// An id of 0 marks an empty slot; it is dimmed to 0.3 alpha, and OnShowSkill opens
			// nothing for it.
			if(skill == 0)
			{				
				skillSprite.alpha = 0.3f;
			}
			else
			{
				skillSprite.alpha = 1;
			}
			i ++;
		}
						
		// Battle props are recomputed before the stats are read, so the labels show values that
		// include the current ship.
		PlayerInfo.GetInstance().GetCurShip().RefreshBattleProps();
		// Stats are looked up by the player's level.
		BattleInfo battleInfo = PlayerManager.GetInstance().GetBattleInfo(PlayerInfo.GetInstance().GetLevel());
		NGUIUtility.SetLabelText(battleInfo.hp_.ToString(),hpTrans);
		NGUIUtility.SetLabelText(battleInfo.armor_.ToString(),armorTrans);
		NGUIUtility.SetLabelText(battleInfo.motion_.ToString(),motionTrans);
		NGUIUtility.SetLabelText(battleInfo.attack_.ToString(),attackTrans);
		NGUIUtility.SetLabelText(battleInfo.hit_.ToString(),hitTrans);
		NGUIUtility.SetLabelText(battleInfo.dodge_.ToString(),dodgeTrans);
		NGUIUtility.SetLabelText(battleInfo.critical_.ToString(),criTrans);
		NGUIUtility.SetLabelText(battleInfo.tenacity_.ToString(),tenacityTrans);

		likeCountLabel.text = PlayerInfo.GetInstance().GetLikeCount().ToString();
		fameCountLabel.text = CurrencyUtility.GetCommaNum(SocietyManager.GetInstance().GetMySocietyFame());
	}
	
	
	private void RefreshShip()
	{	
		shipContainer_.SetActive(true);
		
		// shipModel_ is only a placement template: its local position, rotation and scale are
		// copied to the built ship, and then it is destroyed. A second call would find it gone, so
		// this runs once per panel.
		shipRotate_ = shipContainer_.GetComponent<SuitShipRotate>();
		
		ShipBehaviour shipBehaviour = ShipFactory.GetInstance().BuildPlayerShip();
		
		Transform shipTrans = shipBehaviour.transform;
		shipTrans.parent = shipContainer_.transform;
		shipTrans.localPosition = shipModel_.localPosition;
		shipTrans.localRotation = shipModel_.localRotation;
		shipTrans.localScale = shipModel_.localScale;
		shipRotate_.SelectNewShip(shipTrans.gameObject);
		
		// The ship is moved to the "gui" layer, children included, so the UI camera renders it.
		HTUtility.ChangeLayer(shipTrans.gameObject,"gui",true);
		Object.Destroy(shipModel_.gameObject);
	}
	
	public void OnResetName()
	{
		ResetNameController controller = ResetNameController.Create();
		controller.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
	}
	
	public override void OnResume()
    {
        base.OnResume();
		// The ship container is shown again when this panel regains focus.
		shipContainer_.SetActive(true);
    }
	
	public void OnClose()
	{
		End();
	}
	
	public void OnVIP()
	{
		VIPController.Create();
		// Closing with a mask and no close animation hands the screen straight to the new panel;
		// OnNobility and OnIconSelect do the same.
		RemoveCloseAnimation();
        EndWithMask();
	}
	
	public void OnNobility()
	{
		NobilityController.Create();
		RemoveCloseAnimation();
        EndWithMask();
	}
	
	public void OnPropInfoPanel()
	{
		UIRootComponent.Create(Resources.Load("GUI/User/BattleInfoCollectPanel") as GameObject);
	}
	
	public void OnIconSelect()
	{
		IconSelectPanel.Create();
		
		RemoveCloseAnimation();
        EndWithMask();
	}
	
	public void OnLike()
	{		
		LikeRankListController cot = LikeRankListController.Create();
		cot.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
	}
	
	public void OnFame()
	{
		FameRankListController cot = FameRankListController.Create();
		cot.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
	}
	
	public void OnShowSkill(GameObject target)
	{
		try
		{
			// Button names carry the slot key after an underscore: "skill_2" splits into "skill"
			// and "2", giving key 2. A name with no number, or a key missing from selectedSkills_,
			// throws into the empty catch, so the tap does nothing.
			string[] splits = target.name.Split("_"[0]);
			int index = int.Parse(splits[1]);
			
			int skillid = selectedSkills_[index];

			if (skillid > 0)
			{
				UIComponent controller = SkillManager.GetInstance().ShowSkill(skillid);
				controller.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
			}
		}
		catch (System.Exception)
		{
		}
	}
}
