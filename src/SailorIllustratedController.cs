/*
 * Runs the sailor collection panel. Init hides the detail area, reads the collected and total
 * sailor counts and the collection bonus from SailorTokenManager, and shows the bonus as a
 * percentage. NextFrame asks the server for sailor ranks; after SailorManager loads them, Refresh
 * fills the list, selects the first reward sailor already on the current ship, shows the rank and
 * count labels, and animates the bonus progress. Choosing an item fills the detail area with that
 * sailor's portrait, chapter, star prefab, bonus and partner set. Each bonus is colored by whether
 * it is active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJson;
using Holoville.HOTween;

public class SailorIllustratedController : UIRootComponent {
	private static string GUI_PATH = "GUI/Sailor/Illustrated/SailorIllustratedPanel";

	/// <summary>
	/// Bonus points per progress marker: progressNums[i] lights once the bonus reaches (i+1)*50.
	/// </summary>
	private static int NUM_STEP = 50;

	private static float ANIM_TIME_STEP = 0.6f;

	/// <summary>
	/// The bonus value that fills the progress bar completely.
	/// </summary>
	private static float TOTAL_ADD_RATE = 420;

	/// <summary>
	/// Number of partner slots; middle.icons must hold at least this many.
	/// </summary>
	private static int MAX_PARTNER_COUNT = 4; //最大羁绊成员

	public UITable uiTable;
	public Transform progressLabelTrans;
	public UISlider progressBar;
	public UILabel[] progressNums;

	public LabelSequence gainLabels;
	public LabelSequence nextGainLabels;

	public Transform iconTrans;
	public Transform nameLabelTrans;

	public GameObject sailorStarPoint;

	public Transform descTrans;
	public UIDraggablePanel descDragPanel;

    public UILabel myRankLabel;
	public UILabel rankBtnLabel;
	public UILabel sailorCountLabel;

	[System.Serializable]
	public class Middle{
		public Transform chapterNameLabelTrans;
		public UILabel chapterNameIntroLabel;

		public UILabel titleTxt;
		public LabelSequence addRateLabels;
		public LabelSequence partnerAddRateLabels;

		public UILabel partnerNameTxt;
		public UILabel partnerAddRateTxt;

		public Transform sailorHaveFetchTrans;
		public Transform partnerHaveFetchTrans;

		public SailorIllustratedIconItem[] icons;
	}
	public Middle middle;

	private GameObject starObject_;

	public UnityEngine.Color noAddIntroColor;
	public UnityEngine.Color noAddRateColor;


	SailorIllustratedItemController currentItem_;

	public static SailorIllustratedController Create() {
		GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		SailorIllustratedController controller = gameObj.GetComponent<SailorIllustratedController>();
		controller.Init();
		return controller;
	}

	int addRateCount_ =0;
	int sailorCount_ = 0;

	int maxCount_=0;

	private void Init() {
		NGUITools.SetActive(iconTrans.gameObject, false);
		NGUITools.SetActive(nameLabelTrans.gameObject, false);

		NGUITools.SetActive(middle.chapterNameLabelTrans.gameObject, false);
		NGUITools.SetActive(descTrans.gameObject, false);
		progressBar.sliderValue = 0;

		maxCount_ = SailorTokenManager.GetInstance().GetSailorCount();
		// The base of 1000 is taken off the stored value. The value is in thousandths, so a result
		// of 150 shows as 15%.
		addRateCount_ = SailorTokenManager.GetInstance().CalSailorAddRate() - 1000; //取此时的加成数
		sailorCount_ = SailorTokenManager.GetInstance().GetCollectSailorCount();
		
		NGUIUtility.SetLabelText(GetAddRateCountFloat() + "%", progressLabelTrans);

		middle.chapterNameIntroLabel.text = LanguageManager.GetInstance().GetText("dialog_sailor_illustrated_chapter_in");

		foreach(SailorIllustratedIconItem icon in middle.icons){
			icon.gameObject.SetActive(false);
		}

		rankBtnLabel.text = LanguageManager.GetInstance().GetText ("dialog_sailor_rank_btn_name");

		myRankLabel.gameObject.SetActive (false);
		rankBtnLabel.gameObject.SetActive (false);
	
		// Both lists follow label order, caption then rate. The sequence's own colors mark an
		// active bonus, and the two inspector colors mark an inactive one.
		availAddColorList_ =  middle.addRateLabels.GetColors ();
		noAddColorList_.Add (noAddIntroColor);
		noAddColorList_.Add (noAddRateColor);
	}

	List<Color> noAddColorList_ =  new List<Color>();
	List<Color> availAddColorList_ = new List<Color>();
	

	public override void NextFrame () {
		// The list is only built in the reply handler, after the ranks have loaded.
		SocketNetCommand command = new SocketNetCommand(this, (short)NetProtocol.KTRequestGetSailorRank, RequestRanksSuccess);
		SocketManager.GetInstance().Send(command);
	}
	
	private void RequestRanksSuccess(JsonValue json) {
        // Ranks are loaded before Refresh because RefreshUI reads the rank string from
        // SailorManager.
        SailorManager.GetInstance().LoadSailorRank(json);
		Refresh();
    }

	void Refresh () {
		RefreshUI();
		//Process Status
		SetProgress();
	}

	

	private void SetProgress() {
		// Integer division counts the markers reached. With 175 points num is 3. Markers 0 and 1
		// fade to the passed color over 0.6 s and 1.2 s, and marker 2 fades to the last-passed
		// color over 1.8 s. The bar slides to 175/420 ≈ 0.42 over 1.8 s. num must not exceed
		// progressNums.Length.
		int num = addRateCount_ / NUM_STEP;

		for(int i = 0; i < num - 1; ++i) {
			HOTween.To(progressNums[i], 0.6f * (i + 1), new TweenParms().Prop("color", ColorsFactory.GetInstance().sailorIllustratedColorPassed)).Play();
		}
		
		if(num > 0) {
			HOTween.To(progressNums[num - 1], 0.6f * (num) ,new TweenParms().Prop("color", ColorsFactory.GetInstance().sailorIllustratedColorLastPassed)).Play();
		}

		// The bar takes at least 0.6 s, so a bonus below 50 still animates it.
		float timeCost = Mathf.Max(ANIM_TIME_STEP, ANIM_TIME_STEP * num);
		HOTween.To(progressBar, timeCost,  new TweenParms().Prop("sliderValue", Convert.ToSingle(addRateCount_) / Convert.ToSingle(TOTAL_ADD_RATE))).Play();
	}

	private void RefreshUI() {
		SailorIllustratedItemController firstController = null;

		Dictionary<long, SailorInfo> rewardSailors = SailorTokenManager.GetInstance().GetRewardSailors();
		// Creates one list item per reward sailor, in dictionary order, and remembers the first
		// whose icon is on the current ship.
		foreach(KeyValuePair<long, SailorInfo> pair in rewardSailors) {
			SailorIllustratedItemController controller = SailorIllustratedItemController.Create(pair.Value, OnSelectItem, uiTable.gameObject);
			if(firstController == null && PlayerInfo.GetInstance().GetCurShip().IsSailorIconIn(pair.Value.GetIcon())) {
				firstController = controller;
			}
		}

		// Repositioning runs once, after every item has been parented to the table.
		uiTable.Reposition();

		// If no reward sailor is on the ship, the detail area stays hidden as Init left it.
		if(firstController != null) {
			OnSelectItem(firstController);
		}

		//打开船员图鉴的时候显示当前的名次
		myRankLabel.text = SailorManager.GetInstance().GetSailorRankStr();
		myRankLabel.gameObject.SetActive (true);
		rankBtnLabel.gameObject.SetActive(true);

		string completeStr = LanguageManager.GetInstance().GetText("dialog_sailor_illustrated_sailor_count");
		// {0} is the collected count and {1} the total, both read in Init.
		completeStr = string.Format(completeStr, sailorCount_ , maxCount_);
		sailorCountLabel.text = completeStr;
	}

	public void OnSelectItem(SailorIllustratedItemController item) {
		// Only one item shows the selected frame at a time.
		if(currentItem_ != null) {
			currentItem_.SetSelect(false);
		}

		currentItem_ = item;
		currentItem_.SetSelect(true);

		//Show Animation
		NGUITools.SetActive(iconTrans.gameObject, true);
		NGUITools.SetActive(nameLabelTrans.gameObject, true);
		NGUITools.SetActive(middle.chapterNameLabelTrans.gameObject, true);
		NGUITools.SetActive(descTrans.gameObject, true);

		descDragPanel.ResetPosition();

		SailorInfo info = item.GetData();

		NGUIUtility.SetSprite(info.GetIconImage(), iconTrans);
		NGUIUtility.SetLabelText(info.GetLocalName(), nameLabelTrans);

		NGUIUtility.SetLabelText(GetChapterName(info.GetStoryId()), middle.chapterNameLabelTrans);

		// The star value indexes sailorQualityColors, so it must lie within that array.
		NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[info.GetStar()], nameLabelTrans);
		NGUIUtility.SetLabelText(info.GetLocalDesc(), descTrans);

		AddStar(info.GetStar());

		SailorPatnerConfig patner = SailorTokenManager.GetInstance().GetPartnerConfig(info.GetIcon());

		middle.titleTxt.text = info.GetLocalTitle();
		middle.partnerNameTxt.text = LanguageManager.GetInstance().GetText(patner.name_);

		List<string> temp = new List<string>();
		// The first entry is the localized caption with its placeholder emptied, and the second is
		// the percentage. The 1.0f factor keeps the math in float, so 25 shows as 2.5% instead of
		// being truncated.
		temp.Add(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_illustrated_add_rate"), string.Empty));
		temp.Add(1.0f * info.GetAddAllRate() * 100/ 1000 + "%");
		middle.addRateLabels.RefreshContents(temp);


		temp.Clear();
		temp.Add(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_illustrated_add_rate"), string.Empty));
		temp.Add(1.0f * patner.addRate_ * 100 / 1000 + "%");
		middle.partnerAddRateLabels.RefreshContents(temp);


		// The sailor's own bonus counts only when its icon is on the current ship, and the partner
		// bonus only when CheckPatnerMatch accepts the set. Active bonuses get the lit sprite and
		// label colors; inactive ones get the plain sprite and the noAdd colors.
		if(PlayerInfo.GetInstance().GetCurShip().IsSailorIconIn(info.GetIcon())){
			NGUIUtility.SetSprite(HAVE_FETCH_LIGHT, middle.sailorHaveFetchTrans);
			middle.addRateLabels.RefreshColor(availAddColorList_);
		}else{
			NGUIUtility.SetSprite(HAVE_FETCH, middle.sailorHaveFetchTrans);
			middle.addRateLabels.RefreshColor(noAddColorList_);
		}
		
		if(SailorTokenManager.GetInstance().CheckPatnerMatch(patner)){
			NGUIUtility.SetSprite(HAVE_FETCH_LIGHT, middle.partnerHaveFetchTrans);
			middle.partnerAddRateLabels.RefreshColor(availAddColorList_);
		}else{
			NGUIUtility.SetSprite(HAVE_FETCH, middle.partnerHaveFetchTrans);
			middle.partnerAddRateLabels.RefreshColor(noAddColorList_);
		}

		// Fills up to four partner slots and hides those past the partner's member count; a
		// partner with more than four members shows only the first four.
		for(int i = 0 ; i<MAX_PARTNER_COUNT ; i++){
			if(i >= patner.members_.Count){
				middle.icons[i].gameObject.SetActive(false);
			}else{
				int curIcon = patner.members_[i];
				
				middle.icons[i].gameObject.SetActive(true);
				middle.icons[i].Init(curIcon);
			}
		}
	}

	public string GetChapterName(int storyId) {
		// A story with no chapter shows a fixed notice text instead of a chapter name.
		Chapter chapter = TranscriptManager.GetInstance().GetChapterByStoryId(storyId);
		if(chapter != null) {
			return chapter.GetLocalName();
		} else {
			return LanguageManager.GetInstance().GetText("dialog_sailor_token_activity_notify");
		}
	}

	static string HAVE_FETCH = "have_fetch";
	static string HAVE_FETCH_LIGHT = "have_fetch_light";

	public void OnRank(GameObject rankObj){
		// The rank list opens only after NextFrame's request has brought back rank data.
		if(SailorManager.GetInstance().GetSailorRanksJson() != null)
			SailorRankListController.Create();
	}
	
	public void OnClose() { // confirm
		End();
	}

	public void OnGainDetail(GameObject target) {
		string text = LanguageManager.GetInstance().GetText("light_tip_illustrated_gain_detail");
		text = string.Format(text, GetAddRateCountFloat());
		LightTipController.Create(text, 20, target.transform.position);
	}

	/*
	 * Get percentage.
	 * */
	private float GetAddRateCountFloat() {
		// Converts thousandths to percent: 150 becomes 15.
		return addRateCount_ * 100f / 1000f;
	}

	private void AddStar(int star) {
		if(starObject_ != null) {
			// Destroy takes effect at the end of the frame, so the old star is unparented first
			// and does not sit beside the new one under sailorStarPoint.
			starObject_.transform.parent = null;
			GameObject.Destroy(starObject_);
			starObject_ = null;
		}
		
		starObject_ = (GameObject)GameObject.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(star)));
		NGUIUtility.SetParent(starObject_, sailorStarPoint);
	}
}
