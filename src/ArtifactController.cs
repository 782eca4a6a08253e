/*
 * Drives the artifact panel. Create instantiates the prefab and calls Init, Awake wires the
 * buttons, and the "NextFrame" event loads all artifact infos and builds the first view. That view
 * uses the first artifact not yet maxed and the first ball below its level's exp, with seven balls
 * handed to ArtifactBallController. The left and right buttons swap artifacts with a
 * shrink-and-grow HOTween and reload data when it finishes. The enchant and unlock buttons send
 * socket requests chosen by artifactState, and RequestSuccess applies the reply and refreshes the
 * balls and labels. curArtifactInfo_, curLevelConfig_ and ballId_ are shared by nearly every
 * method, and the level config is fetched per ball id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

[RequireComponent (typeof (UIComponent))]
public class ArtifactController : MonoBehaviour
{

	/// <summary>
	/// Number of balls CreateArtifactBall makes and SelectBallId scans; their ids 1..7 are the keys
	/// in ArtifactBallController.
	/// </summary>
	private const int BALLCOUNT = 7;
	
	//请求的战符状态，分为附魔与解锁两种
	private const int FUMO = 1;
	private const int UNLOCK = 0; 
	private const int FULL = 10;
	
	/// <summary>
	/// Socket command ids for the enchant and unlock requests.
	/// </summary>
	private const short NET_ARTIFACT_ENCHANT = 26000;
	private const short NET_ARTIFACT_UNLOCK = 26001;
	
	/// <summary>
	/// Status codes RequestFail turns into tips; any other code shows nothing.
	/// </summary>
	private const int ERROR_FAIL = 4000;
	private const int ERROR_MAX_LEVEL = 4001;
	private const int ERROR_EXP_FULL = 4002;
	private const int ERROR_LOCK = 4003;
	private const int ERROR_UNLOCK = 4004;
	//点击关闭按钮
	public GameObject closeBtn;

    //显示战符属性描述
    public ArtifactPropView propView;
    //显示战符战符进度
    public UISlider matProgress;
    //显示战符战符值
    public UILabel upgradeLabel;
    //获得消耗信息
    public UILabel costInfoTxt;

	GameObject ballObject;
    public GameObject energyBall;
    public GameObject ball;
	GameObject selectBallObj_;
	public GameObject knapsackSelectObj;
	public Color curArtifactSelectColor;
	//表示当前战符选择的指示器——点
	public UILabel curArtifactPointLabel;
	//显示剩余战符石头数量
	public UILabel stoneCountLabel;
	//显示战符指定的星币数值
	public UILabel fumoCostCoinLabel;

	//当前战符容器
	public UIArtifactContainer curArtifact;

	//左右按钮
	public GameObject leftBtnObj;
	public GameObject rightBtnObj;
	//战符按钮，提升符能
	public GameObject fumoBtnObj;
	//背包按钮
	public GameObject knapsackBtnObj;
    //解锁按钮
    public GameObject lockBtnObj;
    
    //升级的标签
    public GameObject upGradeObj;
	
	public Camera camera;
	

	public TouchHandler selectBall;

	//当前战符的等级的配置信息
	ArtifactLevelConfig curLevelConfig_;

	//当前战符的信息
	ArtifactInfo curArtifactInfo_;
	
	List<ArtifactInfo> artifactInfos_;
	
	/// <summary>
	/// FUMO or UNLOCK, set by HideFUMOBtn; FillRequest reads it to decide which request to send.
	/// </summary>
	private int artifactState = 1;
	
	/// <summary>
	/// Value 1, used both as the first 1-based artifact position and as the ball id reset after a
	/// level-up.
	/// </summary>
	private int firstArtifact_ = 1;
	
	/// <summary>
	/// 1-based position in artifactInfos_, advanced by SelectFirstArtifact.
	/// </summary>
	private int curArtifactId = 1;
	
	/// <summary>
	/// 1-based ball currently being charged, chosen by SelectBallId and sent with each enchant
	/// request.
	/// </summary>
	private int ballId_ = 1;
	
	//战符球的缩放比例
	public float startScale;
	public float playScaleSpeed;
	
	EaseType scaleEaseType_;

	bool isOpenMask_;
	
	bool isAnim_;
	
    bool isUpgrade_;

	bool isUsingKnapsack_;
	
	//战符球脚本
	ArtifactBallController ballController;
	
	//供货品使用
    int type;
	
	/// <summary>
	/// Every ball CreateArtifactBall instantiates; OnDestroy destroys them.
	/// </summary>
	private List<GameObject> energyBallInfo_ = new List<GameObject>();
	
	//格式
	string POINT_SELECT_FORMAT = "[{0}].[-]";
	//进度显示 1/5
	string NUM_FORMAT = "{0}/{1}";
	
	string NUM_STONE = "{0}/1";
	//根结点
	private UIComponent root_;
		
	private static string GUI_PATH = "GUI/Artifact/ArtifactPanel";
	

	//生成战符界面
	public static ArtifactController Create()
	{
		// The loaded prefab must carry this component, and Init runs right after instantiation.
		GameObject gui = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		ArtifactController controller = gui.GetComponent<ArtifactController>();
		controller.Init();
		return controller;
	}

	public void Awake()
	{
		// Listeners are keyed by instance id. Loading waits for the NextFrame event instead of
		// running here.
		root_ = gameObject.GetComponent<UIComponent>();
		
		//下一帧，开始初始化
		root_.AddEventListener("NextFrame", new GUIEvent.FrameDelegate(NextFrame), GetInstanceID().ToString());

		root_.AddEventListener("End", new GUIEvent.FrameDelegate(EndOfPanel), GetInstanceID().ToString());

		UIEventListener.Get(closeBtn).onClick = OnClose;
		
		UIEventListener.Get(leftBtnObj).onClick = OnLeft;
		
		UIEventListener.Get(rightBtnObj).onClick = OnRight;
		
		UIEventListener.Get(fumoBtnObj).onClick = OnReinforce;

		UIEventListener.Get(knapsackBtnObj).onClick = OnKnapsack;
        
        UIEventListener.Get(lockBtnObj).onClick = OnLock;
		
		
		//筛选对象
		selectBall = energyBall.GetComponent<TouchHandler>();
		ballController = energyBall.GetComponent<ArtifactBallController>();
		// Paired with the RemoveListener in OnClose.
		EventNotificationCenter.GetInstance().AddListener("ArtifactManager_Refresh_Event", RefreshArtiData);
	}


    /// <summary>
    /// While an upgrade is pending, keeps the enchant button hidden until ballController reports
    /// its upgrade animation done, then shows it and clears the flag.
    /// </summary>
    public void Update()
    {
        if (isUpgrade_)
        {
            if (ballController.GetIsUpGrade())
            {
                if (fumoBtnObj.active)
                {
                    fumoBtnObj.SetActive(false);
                }
            }
            else
            {
                fumoBtnObj.SetActive(true);
                isUpgrade_ = false;
            }
        }

    }
	
	private void NextFrame(GameObject go)
	{
		//获取战符信息
		artifactInfos_ = ArtifactManager.GetInstance().GetAllArtifactInfo();

		// With no artifact infos the whole panel is hidden and nothing else is built.
		if (null == artifactInfos_ || artifactInfos_.Count == 0) {
			NGUITools.SetActive(gameObject, false);
			return;
		}
		
		SelectFirstArtifact();
		
		// When the search wraps back to position 1, the manager's first artifact is used instead
		// of indexing the list.
		if(curArtifactId == firstArtifact_)
		{
			curArtifactInfo_ = ArtifactManager.GetInstance().GetFirstArtifactInfo();

			GameObject instanceModel = ArtifactFactory.GetInstance().CreateArtifactModel( curArtifactInfo_.GetId() );

			curArtifact.SetArtifactModel( instanceModel );
		}
		else
		{
			curArtifactInfo_ = artifactInfos_[curArtifactId - 1];
			
			GameObject instanceModel = ArtifactFactory.GetInstance().CreateArtifactModel( curArtifactInfo_.GetId() );

			curArtifact.SetArtifactModel( instanceModel );
		}
		
		Debug.Log("info: " + MiniJson.JsonUtility.ToString(curArtifactInfo_.ToJson()));
		
		curLevelConfig_ = ArtifactManager.GetInstance().GetArtifactLevelConfig( curArtifactInfo_, ballId_ );
		
		
		//设置球形ID
		SelectBallId();
		//生成战符球
		CreateArtifactBall(ballId_ );
		
		// Balls are created first and then hidden for a locked artifact.
		if( !ArtifactManager.GetInstance().IsArtifactUnlock(curArtifactInfo_.GetId()))
		{
			ballController.DestroyAllBall();
		}
		//属性描述
		isUsingKnapsack_ = false;
		SetAttrDetail();
		//选择战符
		RefreshSelectItem();
		//货币描述
		RefreshCostCoin();
		//进度条
		RefreshProgress( curArtifactInfo_.GetExpByBallId( ballId_ , curLevelConfig_.GetLevel() ) );

	}

	/// <summary>
	/// Advances curArtifactId past each artifact that propView reports maxed for ballId_ and stops
	/// at the first that is not. With three artifacts whose first two are maxed it ends at 3; if
	/// all are maxed it wraps back to 1.
	/// </summary>
	private void SelectFirstArtifact()
	{
		foreach(ArtifactInfo info in artifactInfos_)
		{
			if(!propView.IsArtifactMax(info,ballId_))
			{
				return;
			}
			curArtifactId++;
			if(curArtifactId > artifactInfos_.Count)
			{
				curArtifactId =firstArtifact_;
			}

		}
	}
	
	/// <summary>
	/// Picks the lowest ball 1..7 whose exp at the config's level is below the config's exp, e.g.
	/// balls 1 and 2 at 50/50 and ball 3 at 20 give ballId_ 3. If every ball is full, ballId_ keeps
	/// its value.
	/// </summary>
	private void SelectBallId()
	{
		for(int count = 1;count < BALLCOUNT+1;count ++)
		{
			if(curArtifactInfo_.GetExpByBallId( count,curLevelConfig_.GetLevel()) < curLevelConfig_.GetExp() )
			{
				ballId_ = count;
				break;
			}
		}
	}
	
	public void Init()
	{
		// Other screens stay disabled until EndOfPanel re-enables them.
		UIManager.GetInstance().EnableScreens(false);
		isOpenMask_ = false;
        UIManager.GetInstance().HideMaskLayer();
        isUpgrade_ = false;
	}

	private void OnClose(GameObject go)
	{
		root_.End();
		
		UIManager.GetInstance().HideMaskLayer();
		
		EventNotificationCenter.GetInstance().RemoveListener("ArtifactManager_Refresh_Event", RefreshArtiData);
		
		OnDestroy();
	}
	
	/// <summary>
	/// Does nothing before NextFrame has loaded the list. After reloading, it rebinds
	/// curArtifactInfo_ to the new entry with the same id, so GetPre/GetNextArtifactInfo can find
	/// it with IndexOf.
	/// </summary>
	private void RefreshArtiData()
	{
		if(artifactInfos_ == null)
		{
			return;
		}
		
		artifactInfos_ = ArtifactManager.GetInstance().GetAllArtifactInfo();
		foreach(ArtifactInfo info in artifactInfos_)
		{
			if( info.GetId() == curArtifactInfo_.GetId() )
				{
					Debug.Log("is change " +Time.deltaTime );
					curArtifactInfo_ = info;
					break;
				}
			
		}
		
	}
	
	private void SetAttrDetail()
	{
		propView.Refresh( curArtifactInfo_ , ballId_);
	}

	private void RefreshSelectItem()
	{
		ArtifactLevelConfig config = curLevelConfig_;

        // Shows the stone count as "n/1", e.g. 3 stones read "3/1".
        string numStr = string.Format(NUM_STONE, KnapsackManager.GetInstance().GetItemNum(ArtifactUtility.GetKnapsackTypeForLevel()).ToString());
		stoneCountLabel.text = numStr;
		RefreshKnapsackUseDesc();
	}
	
	/// <summary>
	/// Clamps exp to the level requirement, so 120 of 100 shows "100/100"; the slider is exp
	/// divided by requirement, e.g. 30 of 120 gives 0.25. The HideFUMOBtn call also resets button
	/// visibility and artifactState on every progress refresh.
	/// </summary>
	private void RefreshProgress(int curArtifactExp)
	{
		if(curArtifactExp > curLevelConfig_.GetExp())
		{
			curArtifactExp = curLevelConfig_.GetExp();
		}
		if(upgradeLabel != null)
		{
			string pointInfo = string.Format(NUM_FORMAT, curArtifactExp.ToString() , curLevelConfig_.GetExp().ToString());
			upgradeLabel.text = pointInfo;
			matProgress.sliderValue = 1f / curLevelConfig_.GetExp() *  curArtifactExp;
		}
		
		HideFUMOBtn();
	}
	
	private void RefreshCostCoin()
	{
		if(fumoCostCoinLabel != null)
		{
			// The shortened coin cost fills the {0} slot of the localized button text.
			string str = CurrencyUtility.CutDownNum( curLevelConfig_.GetCostCoin() );
			string outString = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_fumobtn_desc.ToString());
			outString = string.Format(outString,str);
			fumoCostCoinLabel.text = outString;
		}
		
	}

	private void OnLeft(GameObject go)
	{
        // Paging is blocked during an upgrade. curArtifactInfo_ changes before the tween, so the
        // model swap mid-tween builds the new artifact.
        if (isUpgrade_)
        {
            return;
        }
		curArtifactInfo_ =  GetPreArtifactInfo( curArtifactInfo_ );
		
		StartCoroutine( PlayReplaceAction() );
	}

	private void OnRight(GameObject go)
	{
        if (isUpgrade_)
        {
            return;
        }
		curArtifactInfo_ =  GetNextArtifactInfo( curArtifactInfo_ );

		StartCoroutine( PlayReplaceAction() );
	}

	/// <summary>
	/// Shrinks the model to startScale times its scale, during which OnDisappearLastArtifact swaps
	/// in the new model at zero scale. It then sets the shrunk scale and grows back to full,
	/// calling OnPageAnimFinish at the end. E.g. scale 1 with startScale 0.2 goes 1 to 0.2 and then
	/// 0.2 to 1.
	/// </summary>
	private IEnumerator PlayReplaceAction()
	{
		Vector3 startScaleVec = curArtifact.GetScale();
		startScaleVec *= startScale;
		
		HOTween.To( curArtifact.GetArtifactModel() , playScaleSpeed , new TweenParms().Prop( "localScale", startScaleVec).OnComplete( OnDisappearLastArtifact ) ).Play();
		
		yield return new WaitForSeconds( playScaleSpeed );
	
		curArtifact.GetArtifactModel().localScale = startScaleVec;
		
		HOTween.To( curArtifact.GetArtifactModel() , playScaleSpeed , new TweenParms().Prop( "localScale", curArtifact.GetScale()).OnComplete( OnPageAnimFinish ).Ease(scaleEaseType_) ).Play();

	}

	private void OnDisappearLastArtifact()
	{
		GameObject instanceModel = ArtifactFactory.GetInstance().CreateArtifactModel( curArtifactInfo_.GetId() );
		curArtifact.DestroyArtifact();
        curArtifact.SetArtifactModel(instanceModel);

        instanceModel.transform.localScale = new Vector3(0,0,0);
	}

	private void OnPageAnimFinish()
	{

		// Unlocked artifacts get their balls rebuilt and locked ones get them hidden before the
		// labels refresh.
		curLevelConfig_ = ArtifactManager.GetInstance().GetArtifactLevelConfig( curArtifactInfo_ , ballId_);
		
		SelectBallId();
		if(ArtifactManager.GetInstance().IsArtifactUnlock(curArtifactInfo_.GetId()))
		{
			ballController.RefreshBall(curArtifactInfo_,ballId_);
		}
		else
		{
			ballController.DestroyAllBall();
		}
		RefreshData();
	}
	
	private void RefreshData()
	{
		SetAttrDetail();
		RefreshCostCoin();
		RefreshProgress( curArtifactInfo_.GetExpByBallId( ballId_,curArtifactInfo_.GetLevel()) );
	}
	
	private void OnReinforce(GameObject go)
	{
		// Ignored while the balls animate. Coin is checked against the level cost before sending,
		// and type is 0 or the magic-stone type set by RefreshKnapsackUseDesc.
		if(ballController.IsAnim())
		{
			return;
		}
		if(PlayerInfo.GetInstance().GetCoin() < curLevelConfig_.GetCostCoin() )
		{
			WeakTipController.Create( LanguageManager.GetInstance().GetText("basic_no_coin") );
			return;
		}
		FillRequest(type);
	}
    private void OnLock(GameObject go)
    {
        // Which request goes out depends on artifactState, not on the button; the unlock branch
        // ignores type.
        FillRequest(0);
    }

	private void OnKnapsack(GameObject go)
	{
		//背包中有石头
		int itemNum = int.Parse (KnapsackManager.GetInstance().GetItemNum (ArtifactUtility.GetKnapsackTypeForLevel()).ToString());
		if (itemNum == 0) {
			WeakTipController.Create( LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_stone_not_enough.ToString()));
			return;
		}

		isUsingKnapsack_ = !isUsingKnapsack_;
		NGUITools.SetActive(knapsackSelectObj, isUsingKnapsack_);
		RefreshKnapsackUseDesc();
		
	}
	
	//显示当前点
	public void SetCurArtifactPoint(int curIndex, int total)
	{
		// Builds one dot per artifact, wrapping the dot at the 0-based curIndex in an NGUI color
		// tag; total 3 and curIndex 1 give a plain dot, a colored dot and a plain dot.
		string outText = string.Empty;
		for (int i = 0; i < total; ++i)
		{
			if( curIndex == i )
			{
                outText += string.Format(POINT_SELECT_FORMAT, NGUITools.EncodeColor(curArtifactSelectColor));
			}
			else
			{
				outText += ".";
			}
		}
		curArtifactPointLabel.text = outText;
	}

	private ArtifactInfo GetPreArtifactInfo(ArtifactInfo artifactInfo)
	{
		// Wraps backwards: with four entries, index 0 becomes -1 and then 3.
		int currentIndex = artifactInfos_.IndexOf( artifactInfo );
		currentIndex--;

		//依然是一个循环的内部
		if (currentIndex < 0) {
			currentIndex = artifactInfos_.Count + currentIndex;
		}
		ArtifactInfo info = artifactInfos_[ (currentIndex ) % artifactInfos_.Count];
		return info;
	}
	
	private ArtifactInfo GetNextArtifactInfo(ArtifactInfo artifactInfo)
	{
		int currentIndex = artifactInfos_.IndexOf( artifactInfo );
		// Wraps forwards, so the last entry goes to 0; an entry not in the list (-1) also gives 0.
		currentIndex = ( currentIndex + 1 ) % artifactInfos_.Count;
		ArtifactInfo info = artifactInfos_[ currentIndex ];
		return info;
	}
	/// <summary>
	/// The enchant request carries user id, the level config's artifact id, type and ballId_; the
	/// unlock request carries only the first two.
	/// </summary>
	private void FillRequest(int type)
	{
		if( artifactState == FUMO)
		{
			SocketNetCommand net = new SocketNetCommand(this, NET_ARTIFACT_ENCHANT , RequestSuccess , RequestFail);
	
			net.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
			net.AddField("artifactId", curLevelConfig_.GetId());
			net.AddField("type", type);
			net.AddField("ballId", ballId_);
			SocketManager.GetInstance().Send(net);
		}else
		{
			SocketNetCommand net = new SocketNetCommand(this, NET_ARTIFACT_UNLOCK , RequestSuccess , RequestFail);
			net.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
			net.AddField("artifactId", curLevelConfig_.GetId());
			
			SocketManager.GetInstance().Send(net);
		}
	}

	private void RequestSuccess(MiniJson.JsonValue jsonData)
	{

		// Currency in the reply is processed first, whichever request it answers.
		NetUtility.ProcessCurrency( jsonData , true );
		if(artifactState == FUMO)
		{
			int newExp = jsonData.Get( "exp" ).GetInt();

			int level = jsonData.Get( "level" ).GetInt();
			//战符暴击
			int addArtifactExp = jsonData.Get( "addArtifactExp" ).GetInt();
			bool isCrit = jsonData.Get( "isCrit" ).GetBoolean();
       
			// The new exp is stored under the level in curLevelConfig_, which is still the
			// pre-request level; SelectBallId then moves on if this ball just filled.
			curArtifactInfo_.SetExpByBallId( ballId_ , curLevelConfig_.GetLevel() , newExp  );
			SelectBallId();
			// Checked before SetLevel so the old level is still in the info. On a level-up the
			// ball id resets to 1 and the button hides until Update sees the upgrade end.
			if(curArtifactInfo_.GetLevel() != level)
			{
				isUpgrade_ = true;
                fumoBtnObj.SetActive(false);
				ballId_ = firstArtifact_;
				
			}
			curArtifactInfo_.SetLevel( level );

			string text = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_add_exp.ToString());
			text = string.Format(text,addArtifactExp.ToString());
			
			string text2 = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_add_exp_crit.ToString());
			text2 = string.Format( text2 ,addArtifactExp.ToString() );
			
			if( isCrit)
			{
				WeakTipController.Create(text2);
			}
			else
			{
				WeakTipController.Create(text);
			}
			
			// Runs after SetLevel because ballController compares the info's level with the one it
			// recorded to pick the level-up animation.
			ballController.OnFuMo( curArtifactInfo_ , ballId_ );
			
			// Refetched so the progress and cost refreshes use the new ball and level.
			curLevelConfig_ = ArtifactManager.GetInstance().GetArtifactLevelConfig( curArtifactInfo_ , ballId_ );

			RefreshSelectItem();
            RefreshProgress(curArtifactInfo_.GetExpByBallId(ballId_ , curLevelConfig_.GetLevel()));
		}else
		{
			WeakTipController.Create( LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_unlock_success.ToString()) );
			// Marks the artifact unlocked, rebuilds the balls and reloads both the list and the
			// current info before the buttons refresh.
			ArtifactManager.GetInstance().ArtifactInfoUpdate( curArtifactInfo_.GetId() );
			
			ballController.RefreshBall( curArtifactInfo_ , ballId_ );
			artifactInfos_ = ArtifactManager.GetInstance().GetAllArtifactInfo();
			curArtifactInfo_ = ArtifactManager.GetInstance().GetArtifactInfo(curArtifactInfo_);
			HideFUMOBtn();
		}
		// During an upgrade the upgrade label and property view stay hidden for two seconds, then
		// WaitToRefashData restores them.
		if(isUpgrade_)
		{
            upGradeObj.SetActive(false);
            propView.curProObj.SetActive(false);
			StartCoroutine(WaitToRefashData());
		}
		else
		{
			SetAttrDetail();
			RefreshCostCoin();
		}
		// A maxed artifact gets the exp-full tip one second later.
		if(propView.IsArtifactMax(curArtifactInfo_, ballId_))
		{
			StartCoroutine(WaitForFullPrompt());
		}
	}
	
	private void RequestFail(MiniJson.JsonValue jsonData)
	{
		int code = NetUtility.GetStatusCode(jsonData);
		
		if(code == ERROR_FAIL)
		{
			WeakTipController.Create( LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_unlock_fail.ToString()) );
		}
		
		if(code == ERROR_MAX_LEVEL)
		{
			WeakTipController.Create( LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_max_lv.ToString()) );
		}
		if(code == ERROR_EXP_FULL)
		{
			WeakTipController.Create( LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_exp_full.ToString()) );
		}
		if(code == ERROR_LOCK)
		{
			WeakTipController.Create( LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_lock.ToString()) );
		}
		if(code == ERROR_UNLOCK)
		{
			WeakTipController.Create( LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_unlock.ToString()) );
		}
	}

	private void EndOfPanel(GameObject go)
	{
		UIManager.GetInstance().EnableScreens( true );
		// isOpenMask_ is false after Init, so the mask comes back only if something else sets it.
		if( isOpenMask_ )
		{
            UIManager.GetInstance().ShowMaskLayer();
		}

	}
	
	/// <summary>
	/// Creates seven balls under energyBall named "1" to "7" and staggers each one's animation
	/// start: with clip length L, ball n starts at (n-1)·L/7. Each ball is loaded into
	/// ballController with its id and the current ballId_.
	/// </summary>
	private void CreateArtifactBall( int cueBall )
	{
		if( ballObject != null )
		{
			ballObject = null;
		}
		for(int count = 0; count < BALLCOUNT; count++)
		{			
			ballObject = (GameObject)Instantiate(ball);
			ballObject.transform.parent = energyBall.transform;
		
			ballObject.name =(count +1) +  "";
			float timeOffset = ballObject.animation["energyball"].length / BALLCOUNT;
			ballObject.animation["energyball"].time = count * timeOffset;
			energyBallInfo_.Add(ballObject);
			ballObject.animation.Play();
			int ballID = count +1;
		
			ballController.Load( ballObject ,curArtifactInfo_,ballID ,ballId_);
		
		}
	}
	
	void OnDestroy()
	{
		// Also called directly from OnClose.
		for(int count =0;count < energyBallInfo_.Count ; count++)
		{
			Destroy(energyBallInfo_[count]);
		}
	}
	
	/// <summary>
	/// Sets one of three states: a maxed artifact hides all three buttons; a locked one shows only
	/// unlock and sets UNLOCK; otherwise it shows the enchant button and the upgrade label and sets
	/// FUMO.
	/// </summary>
	private void HideFUMOBtn()
	{
		if(propView.IsArtifactMax(curArtifactInfo_, ballId_))
		{
			upGradeObj.SetActive(false);
            fumoBtnObj.SetActive(false);
            lockBtnObj.SetActive(false);
		}
        else if (!ArtifactManager.GetInstance().IsArtifactUnlock(curArtifactInfo_.GetId()))
        {
            fumoBtnObj.SetActive(false);
            lockBtnObj.SetActive(true);
            upGradeObj.SetActive(false);
            artifactState = UNLOCK;
        }
        else
        {
            lockBtnObj.SetActive(false);
            fumoBtnObj.SetActive(true);
            upGradeObj.SetActive(true);
            artifactState = FUMO;
        	
    	}
	}

	private void RefreshKnapsackUseDesc()
	{
		// type is sent with enchant requests: the magic-stone knapsack type while stones are in
		// use, 0 otherwise.
		if (isUsingKnapsack_)
		{
			//根据描述进行类型转换，方便使用
            type = Convert.ToInt32(KnapsackType.MagicStone);//背包中魔法石的类型
			costInfoTxt.text = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_knapsack_use.ToString());
		}
		else
		{

            costInfoTxt.text = LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_costInfo.ToString());
			type = 0;
		}
	}
	
	private IEnumerator WaitForFullPrompt()
	{
		yield return new WaitForSeconds(1);
		
		WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_exp_full.ToString()));
	}
	
	private IEnumerator WaitToRefashData()
	{

		yield return new WaitForSeconds(2);

        propView.curProObj.SetActive(true);
        upGradeObj.SetActive(true);
		SetAttrDetail();
		WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageArtifactKey.artifact_upgrade_succeess.ToString()));
	}
}
