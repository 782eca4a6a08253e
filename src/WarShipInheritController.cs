/*
 * Runs a two-panel screen where the player picks a source ship on the left and a receiving ship on
 * the right, previews the stats each would have afterwards, and sends an inherit request to the
 * server. Awake hooks tab, close and refresh events; NextFrame loads the ship list and picks the
 * left ship; the arrow buttons step through the list, and each side never shows the ship the other
 * side holds. Ship swaps play a grow-swap-shrink tween in a coroutine, and the detail panels are
 * refreshed once it ends. The isAnim_ flag is shared by every input path and blocks arrows, tab
 * switching and closing while a tween runs. After a successful inherit the left tween runs, then
 * the right tween, and the finished layout is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJson;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class WarShipInheritController : MonoBehaviour
{
    /// <summary>
    /// The right side has four mutually exclusive layouts: start (no receiving ship picked yet),
    /// before-inherit preview, finished result, plus the ship info block; most branches test
    /// rightStartObj.active to tell which one is showing.
    /// </summary>
    public GameObject rightStartObj;
    public GameObject rightBefInheritObj;
    public GameObject rightFinishInheritObj;
    public GameObject rightShipInfoObj;
    public WarShipChangePropView leftChangePropView;
    public WarShipChangePropView rightChangePropView;
    public LanguageWarshipTextPair leftBuildStepLabel;
    public LanguageWarshipTextPair rightBuildsteplabel;
	public WarShipPropView leftPropView;
	public WarShipPropView rightPropView;
    public LanguageWarshipTextPair inheritLabel;
    public LanguageWarshipTextPair shipInfoLabel;
	public GameObject inheritBtnObj;
	public GameObject leftLeftBtnObj;
	public GameObject leftRightBtnObj;
	public GameObject rightLeftBtnObj;
	public GameObject rightRrightBtnObj;
	public UILabel leftNameLevel;
    public UILabel rightNameLevel;
    public UILabel leftNewLevel;
    public UILabel rightNewLevel;
    public UILabel befInheritLabel;
    public UILabel aftInheritLabel;
    /// <summary>
    /// Containers that hold the built ship models; DestroyShip and SetShipBehaviour are always
    /// paired on them when a model is swapped.
    /// </summary>
    public UIShipContainer leftShip_;
    public UIShipContainer rightShip_;
    public WidgetsSequence leftSequence;
    public WidgetsSequence rightSequence;
    public GameObject leftClaspSprite;
    public GameObject rightClaspSprite;

    /// <summary>
    /// The select colours are written into the dot strings built by SetLeftShipPoint and
    /// SetRightShipPoint.
    /// </summary>
    public Color leftShipSelectColor;
    public UILabel leftShipPointLabel;
    public Color rightShipSelectColor;
    public UILabel rightShipPointLabel;

    /// <summary>
    /// NGUI markup: {0} receives a hex colour, so the dot for the current ship is drawn in that
    /// colour and "[-]" restores the previous colour for the dots after it.
    /// </summary>
    private string POINT_SELECT_FORMAT = "[{0}].[-]";
    /// <summary>
    /// TabItemController on the same GameObject; it delivers the NextFrame, ActiveTab and
    /// preChangeTab events and asks OnClose before closing.
    /// </summary>
    private TabItemController root_;

    /// <summary>
    /// Config pairs per side: the LevelConfig is the ship's current level and step, and the
    /// ChanLevelConfig is the level it would have after inheriting, which the change views compare.
    /// </summary>
    private RequireConfig leftTypeConfig_;
	private WarShipLevelConfig leftLevelConfig_;
	private WarShipLevelConfig leftChanLevelConfig_;
	private WarShipAttrChanInfo leftAttrInfo_;

    private RequireConfig rightTypeConfig_;
	private WarShipLevelConfig rightLevelConfig_;
	private WarShipLevelConfig rightChanLevelConfig_;
	private WarShipAttrChanInfo rightAttrInfo_;

    /// <summary>
    /// Ship list from WarShipManager; both sides index into it, and the arrows and dot labels rely
    /// on positions in this list.
    /// </summary>
    private List<WarShipInfo> warShipInfos_;
    private WarShipInfo leftShipInfo_;
    private WarShipInfo rightShipInfo_;
    /// <summary>
    /// Badge id passed to every BuildShip call so rebuilt models carry the player's society logo.
    /// </summary>
    private int badgeId_;

    /// <summary>
    /// True from a successful inherit until the right tween ends; it makes OnLeftAnimFinish chain
    /// into the right tween and OnRightAnimFinish show the finished layout.
    /// </summary>
    private bool isInherit_ = false;
    /// <summary>
    /// While true, the first right-side selection skips the tween and attaches the model at once,
    /// because there is no old right model to shrink or destroy.
    /// </summary>
    private bool isFirst_ = true;
    /// <summary>
    /// Set while a swap tween runs; arrow handlers, PreSwitchTab and OnClose all refuse to act
    /// while it is true, and only OnLeftAnimFinish and OnRightAnimFinish clear it.
    /// </summary>
    private bool isAnim_ = false;

    /// <summary>
    /// The grow and shrink stages each last playScaleSpeed_ seconds; startScale_ multiplies the
    /// container's base scale to give the peak size reached before the swap.
    /// </summary>
    public float playSpeed_;
    public float startScale_;
    public float playScaleSpeed_;
    private EaseType scaleEaseType_;

    /// <summary>
    /// Registers tab events under this instance's id, the global refresh listener and the button
    /// handlers, then puts the panels into the start layout.
    /// </summary>
    public void Awake()
    {
        root_ = gameObject.GetComponent<TabItemController>();
		root_.AddEventListener( "NextFrame", NextFrame, GetInstanceID().ToString());
        root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
        root_.AddEventListener("preChangeTab", PreSwitchTab, GetInstanceID().ToString());
        root_.SetCloseFun(OnClose);

        // Global listener; OnDestroy removes it so the manager does not keep calling into a
        // destroyed screen.
        EventNotificationCenter.GetInstance().AddListener("WarShipManager_Refresh_Event", RefreshData);


        inheritLabel.Refresh();
        shipInfoLabel.Refresh();
        leftBuildStepLabel.Refresh();
        rightBuildsteplabel.Refresh();

        UIEventListener.Get(inheritBtnObj).onClick = OnInherit;

		UIEventListener.Get(leftLeftBtnObj).onClick = OnLeftPre;
		UIEventListener.Get(leftRightBtnObj).onClick = OnLeftNext;

		UIEventListener.Get(rightLeftBtnObj).onClick = OnRightPre;
        UIEventListener.Get(rightRrightBtnObj).onClick = OnRightNext;

        // The right side opens in the start layout and the left side shows its plain stats; both
        // clasp markers start hidden until a ship is chosen.
        rightStartObj.SetActive(true);
        rightBefInheritObj.SetActive(false);
        rightFinishInheritObj.SetActive(false);
        rightShipInfoObj.SetActive(false);

        leftChangePropView.gameObject.SetActive(false);
        leftPropView.gameObject.SetActive(true);

        leftClaspSprite.SetActive(false);
        rightClaspSprite.SetActive(false);
    }

    /// <summary>
    /// Called each time the tab becomes active; it returns the right side to the start layout and
    /// clears the receiving ship, so the player has to choose again.
    /// </summary>
    private void ActiveTab(GameObject go)
    {
        rightStartObj.SetActive(true);
        rightBefInheritObj.SetActive(false);
        rightFinishInheritObj.SetActive(false);
        rightShipInfoObj.SetActive(false);

        leftClaspSprite.SetActive(false);

        leftChangePropView.gameObject.SetActive(false);
        leftPropView.gameObject.SetActive(true);

        // With no right ship, the next right arrow press starts stepping from the left ship's
        // position instead.
        rightShipInfo_ = null;

#region logical animation member
        isInherit_ = false;
        isAnim_ = false;

        befInheritLabel.text = LanguageManager.GetInstance().GetText(LanguageWarshipKey.befer_inherit.ToString());
        aftInheritLabel.text = string.Empty;
#endregion
    }

    /// <summary>
    /// Lets the tab controller switch away only when no swap tween is running, so a tween callback
    /// never touches a hidden screen.
    /// </summary>
    private void PreSwitchTab(GameObject go) {
        Debug.Log("PreSwitchTab");
        if(isAnim_) {
            root_.SetPermiteSwitch(false);
            return;
        }
        root_.SetPermiteSwitch(true);
    }

    //  是否可以关闭
    private bool OnClose()
    {
        // Returning false keeps the window open while a tween runs; otherwise the carpenter ship
        // id is reset before closing.
        Debug.Log("close it ");
        if(isAnim_) {
            return false;
        }
        WarShipManager.GetInstance().ResetCarpenterShipId();
        return true;
    }

    /// <summary>
    /// Fetches the ship list and picks the left ship; an empty or missing list hides the whole
    /// screen, because nothing below can work without at least one ship.
    /// </summary>
    private void NextFrame(GameObject go)
    {
        Debug.Log("NextFrame");
        warShipInfos_ = WarShipManager.GetInstance().GetWarShipInfo();
        
        if (warShipInfos_ == null || warShipInfos_.Count == 0)
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }

        Debug.Log("CarpenterId: " + WarShipManager.GetInstance().GetCarpenterId());
        // A carpenter id of 0 selects the player's selected ship; any other value selects the
        // carpenter's chosen ship instead.
        if(WarShipManager.GetInstance().GetCarpenterId() == 0) {
            leftShipInfo_ = WarShipManager.GetInstance().GetSelectedShipInfo();
        } else {
            leftShipInfo_ = WarShipManager.GetInstance().GetCarpenterSelectedShipInfo();
        }
        badgeId_ = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();
        // If the chosen info is not a war ship, the first list entry is used; the clasp marker
        // only appears for an equipped war ship.
        if (!leftShipInfo_.IsWarShip())
        {
            leftShipInfo_ = warShipInfos_[0];
        }
        else if (WarShipManager.GetInstance().IsEquiped(leftShipInfo_))
        {
            leftClaspSprite.SetActive(true);
        }

        Debug.Log("inherit-nextFrame-id: " + leftShipInfo_.GetId() + "0" + leftShipInfo_.GetLevel() + "0" + leftShipInfo_.GetStep());

        leftLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(leftShipInfo_);
        if (leftShip_ != null)
        {
            leftShip_.DestroyShip();
        }

        // The dot indicator uses the ship's position in the list, e.g. the third of five ships
        // gives "..[colour].[-]..".
        int index = warShipInfos_.IndexOf(leftShipInfo_);
        SetLeftShipPoint(index, warShipInfos_.Count);

        ShipBehaviour leftShipTmp = ShipFactory.GetInstance().BuildShip(leftShipInfo_, badgeId_, 0, 0);
        leftShip_.SetShipBehaviour(leftShipTmp.gameObject);

        SetLeftShipDetail();
    }

    /// <summary>
    /// Fills the left panel in one of two modes depending on which view is showing: plain stats for
    /// the current config, or a before/after comparison against the ship's first level config.
    /// </summary>
    private void SetLeftShipDetail()
    {
        // The plain view is shown before a receiving ship is chosen and again after an inherit;
        // sailorQualityColors is indexed by level, so every level must be a valid index in that
        // array.
        if (leftPropView.active)
        {
            leftPropView.Refresh(leftLevelConfig_);
            string nameLevel = string.Format(
                LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString()),
                LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(leftLevelConfig_.GetId())),
                leftLevelConfig_.GetLevel().ToString()
            );

            leftNameLevel.text = nameLevel;
            leftNameLevel.color = ColorsFactory.GetInstance().sailorQualityColors[leftLevelConfig_.GetLevel()];
        }
        else
        {
            // Comparison mode: the left ship's result is its type's first level config, so the
            // change view shows what it loses by giving up its progress.
            befInheritLabel.text = LanguageManager.GetInstance().GetText(LanguageWarshipKey.after_inherit.ToString());
            leftChanLevelConfig_ = WarShipManager.GetInstance().GetFirstLevelConfig(leftLevelConfig_.GetId());
            leftAttrInfo_ = WarShipManager.GetInstance().GetChangeAttr(leftLevelConfig_, leftChanLevelConfig_);
            leftChangePropView.Refresh(leftLevelConfig_, leftChanLevelConfig_);

            string leftNewLevelStr = string.Format(
                LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_level.ToString()),
                leftChanLevelConfig_.GetLevel().ToString()
            );

            leftNewLevel.text = leftNewLevelStr;
            leftNewLevel.color = ColorsFactory.GetInstance().sailorQualityColors[leftChanLevelConfig_.GetLevel()];

            string leftSelectNameLevel = string.Format(
                LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString()),
                LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(leftLevelConfig_.GetId())),
                leftLevelConfig_.GetLevel().ToString()
                );

            leftNameLevel.text = leftSelectNameLevel;
            leftNameLevel.color = ColorsFactory.GetInstance().sailorQualityColors[leftLevelConfig_.GetLevel()];
            
            leftSequence.Refresh();
        }
    }

    /// <summary>
    /// Fills the right panel; it does nothing in the start layout, because no receiving ship or
    /// config exists yet.
    /// </summary>
    private void SetRightShipDetail()
    {
        if (rightStartObj.active)
        {
            return;
        }
        // The plain stats are used only once an inherit has finished; otherwise the panel shows
        // the preview of what the receiving ship will reach.
        if (rightPropView.active && rightFinishInheritObj.active)
        {
            rightPropView.Refresh(rightLevelConfig_);
            string nameLevel = string.Format(
                LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString()),
                LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(rightLevelConfig_.GetId())),
                rightLevelConfig_.GetLevel().ToString()
            );

            rightNameLevel.text = nameLevel;
            rightNameLevel.color = ColorsFactory.GetInstance().sailorQualityColors[rightLevelConfig_.GetLevel()];
        }
        else
        {
            aftInheritLabel.text = LanguageManager.GetInstance().GetText(LanguageWarshipKey.after_inherit.ToString());          
			// A left ship at level 1 step 0 has nothing to pass on, so the preview keeps the right
			// config; otherwise ExpToLevelConfig adds the left ship's exp to the right config.
			// InheritSuccess later adopts rightChanLevelConfig_ as the right ship's new level.
			if (leftLevelConfig_.GetLevel() == 1 && leftLevelConfig_.GetStep() == 0) {
				rightChanLevelConfig_ = rightLevelConfig_;
			} else {
				rightChanLevelConfig_ = WarShipManager.GetInstance().ExpToLevelConfig(rightLevelConfig_, leftLevelConfig_.GetExp());
			}
			rightAttrInfo_ = WarShipManager.GetInstance().GetChangeAttr(rightLevelConfig_, rightChanLevelConfig_);

            rightChangePropView.Refresh(rightLevelConfig_, rightChanLevelConfig_);

            string rightNewLevelStr = string.Format(
                LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_level.ToString()),
                rightChanLevelConfig_.GetLevel().ToString()
            );

            rightNewLevel.text = rightNewLevelStr;
            rightNewLevel.color = ColorsFactory.GetInstance().sailorQualityColors[rightChanLevelConfig_.GetLevel()];

            string rightSelectNameLevel = string.Format(
                LanguageManager.GetInstance().GetText(LanguageWarshipKey.ship_name_with_level.ToString()),
                LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(rightLevelConfig_.GetId())),
                rightLevelConfig_.GetLevel().ToString()
                );

            rightNameLevel.text = rightSelectNameLevel;
            rightNameLevel.color = ColorsFactory.GetInstance().sailorQualityColors[rightLevelConfig_.GetLevel()];

            rightSequence.Refresh();
        }
    }

	/// <summary>
	/// Checks in order that a receiving ship is chosen and that both configs exist, and refuses a
	/// level 1 step 0 source; then it opens a confirm dialog showing the coin cost, and confirming
	/// calls InheritRequest.
	/// </summary>
	private void OnInherit(GameObject go)
	{
        if (rightStartObj.active)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.select_receive_warship.ToString()));
			return;
		}

		if (leftLevelConfig_ == null)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.select_receive_warship.ToString()));
			return;
		}
		if (rightLevelConfig_ == null)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.select_receive_warship.ToString()));
			return;
		}

		if (leftLevelConfig_.GetLevel() == 1 && leftLevelConfig_.GetStep() == 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.has_lowset_level_step.ToString()));
			return;
		}
        
		string costCoin = string.Format(
			LanguageManager.GetInstance().GetText(LanguageWarshipKey.inherit_cost.ToString()),
			leftLevelConfig_.GetInHeritCoin()
		);

        // The dialog sits at the second-top layer with its mask kept, so it stays above this
        // screen.
        ConfirmDlg confirmDlg = ConfirmDlg.CreateHtmlConfirm(InheritRequest, null, costCoin, true);
        confirmDlg.SetIsHideMaskLayer(false);
        confirmDlg.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
		return;
	}

    /// <summary>
    /// A local coin check runs before anything is sent; if the manager reports full exp, a second
    /// confirm is needed before SureInheritRequest runs.
    /// </summary>
    private void InheritRequest(GameObject go)
    {
        if(PlayerInfo.GetInstance().GetCoin() < leftLevelConfig_.GetInHeritCoin()) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
            return;
        }
        if(WarShipManager.GetInstance().HasExpFull()) {
            ConfirmDlg confirmDlg = ConfirmDlg.CreateConfirm(SureInheritRequest, null, LanguageManager.GetInstance().GetText(LanguageWarshipKey.has_exp_full.ToString()), true);
            confirmDlg.SetIsHideMaskLayer(false);
            confirmDlg.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
            return;
        } else {
            SureInheritRequest(gameObject);
        }
    }

    private void SureInheritRequest(GameObject go)
    {
        // Sends the player id, the source ship id from the left config and the receiving ship id
        // from the right config; the server reply calls InheritSuccess or InheritFail.
        SocketNetCommand request = new SocketNetCommand(this, 23501, new CSharpCallbackFun(InheritSuccess), new CSharpCallbackFun(InheritFail));
        request.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        request.AddField("inheritShipId", leftLevelConfig_.GetId());
        request.AddField("shipId", rightLevelConfig_.GetId());

        SocketManager.GetInstance().Send(request);
    }

	/// <summary>
	/// Applies the server result locally and starts the two-stage animation; isAnim_ stays true
	/// until the right tween finishes.
	/// </summary>
	private void InheritSuccess(JsonValue jsonData)
	{
        //the begin of inherit
        isInherit_ = true;
        isAnim_ = true;

        // Updates the player's currency from the reply before the local ship state is changed.
        NetUtility.ProcessCurrency(jsonData, true);

		// The left ship drops back to the first level config of its type, and its info is depleted
		// to match.
		leftLevelConfig_ = WarShipManager.GetInstance().GetFirstLevelConfig(WarShipManager.GetInstance().GetTypeConfig(leftLevelConfig_.GetId()));
		leftShipInfo_.Deplete();

        // The right ship adopts the preview config computed in SetRightShipDetail, so its level
        // and step equal what the player confirmed.
        rightLevelConfig_ = rightChanLevelConfig_;
        rightShipInfo_.SetLevel(rightLevelConfig_.GetLevel());
        rightShipInfo_.SetStep(rightLevelConfig_.GetStep());

        // Only the left tween is started here; OnLeftAnimFinish sees isInherit_ and starts the
        // right one.
        StartCoroutine(LeftPlayReplaceAction());
	}

    /// <summary>
    /// Known status codes each raise their own localized tip; any other failure code shows nothing
    /// and leaves the screen unchanged.
    /// </summary>
    private void InheritFail(JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == 3203)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.no_find_receive_ship.ToString()));
            return;
        }
        else if (statusCode == 3202)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.has_highest_level.ToString()));
            return;
        }
        else if (statusCode == 3205)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.not_enough_exp.ToString()));
            return;
        }
        else if (statusCode == 1053)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.not_enough_nobility.ToString()));
            return;
        }

        return;
    }

    //showing behavior logic
	private void OnLeftPre(GameObject go)
	{
        // Ignored during a tween and when the left info is not a war ship; stepping skips the
        // right ship, and the tween plays only if a different ship was found.
        if(isAnim_) {
            return;
        }
        isInherit_ = false;
        if (!leftShipInfo_.IsWarShip())
        {
            return;
        }

        WarShipInfo oldShipInfo = leftShipInfo_;
        WarShipInfo newShipInfo = GetPreShipInfo(leftShipInfo_, rightShipInfo_);
        // GetPreShipInfo returns the current ship when no other ship is available, e.g. a list
        // holding only the left and right ships.
        if (newShipInfo.GetId() == leftShipInfo_.GetId())
        {
            return;
        }

        // The new ship info and config are applied before the tween, so OnDisappearLeftShip builds
        // the new model at the swap point.
        OnLeftChangeShip(newShipInfo);
        int index = warShipInfos_.IndexOf(leftShipInfo_);
        SetLeftShipPoint(index, warShipInfos_.Count);

        isAnim_ = true;
        StartCoroutine(LeftPlayReplaceAction());
	}

    private void OnLeftNext(GameObject go)
    {
        if(isAnim_) {
            return;
        }
        isInherit_ = false;
        if (!leftShipInfo_.IsWarShip())
        {
            return;
        }

        WarShipInfo oldShipInfo = leftShipInfo_;
        WarShipInfo newShipInfo = GetNextShipInfo(leftShipInfo_, rightShipInfo_);
        if (newShipInfo.GetId() == leftShipInfo_.GetId())
        {
            return;
        }

        OnLeftChangeShip(newShipInfo);
        int index = warShipInfos_.IndexOf(leftShipInfo_);
        SetLeftShipPoint(index, warShipInfos_.Count);

        isAnim_ = true;
        StartCoroutine(LeftPlayReplaceAction());
    }

	/// <summary>
	/// Picks the previous receiving ship, skipping the left ship. With no right ship yet, the
	/// search starts from the left ship, and passing it as both arguments also keeps it from being
	/// chosen.
	/// </summary>
	private void OnRightPre(GameObject go)
    {
        if(isAnim_) {
            return;
        }
        isInherit_ = false;
        WarShipInfo oldShipInfo;
        WarShipInfo newShipInfo;
	    // Both branches end early when the search comes back to its starting ship, so isAnim_ is
	    // never set for an unchanged selection.
	    if(rightShipInfo_ == null) {
            oldShipInfo = leftShipInfo_;
            newShipInfo = GetPreShipInfo(leftShipInfo_, leftShipInfo_);
            if (newShipInfo.GetId() == leftShipInfo_.GetId())
            {
                return;
            }
	    } else {
            oldShipInfo = rightShipInfo_;
            newShipInfo = GetPreShipInfo(rightShipInfo_, leftShipInfo_);
            if (newShipInfo.GetId() == rightShipInfo_.GetId())
            {
                return;
            }
	    }

        isAnim_ = true;
        OnRightChangeShip(newShipInfo);
        int index = warShipInfos_.IndexOf(rightShipInfo_);
        SetRightShipPoint(index, warShipInfos_.Count);

        // The first selection attaches the model and runs the finish step directly; later
        // selections play the grow-swap-shrink tween.
        if(isFirst_) {
            OnDisappearRightShip();
            OnRightAnimFinish();
            return;
        }
        StartCoroutine(RightPlayReplaceAction());
	}

	/// <summary>
	/// Same flow as OnRightPre, but the search runs forward through the list.
	/// </summary>
	private void OnRightNext(GameObject go)
    {
        if(isAnim_) {
            return;
        }
        isInherit_ = false;
        WarShipInfo oldShipInfo;
        WarShipInfo newShipInfo;
        if (rightShipInfo_ == null)
        {
            oldShipInfo = leftShipInfo_;
            newShipInfo = GetNextShipInfo(leftShipInfo_, leftShipInfo_);
            if (newShipInfo.GetId() == leftShipInfo_.GetId())
            {
                return;
            }
        }
        else
        {
            oldShipInfo = rightShipInfo_;
            newShipInfo = GetNextShipInfo(rightShipInfo_, leftShipInfo_);
            if (newShipInfo.GetId() == rightShipInfo_.GetId())
            {
                return;
            }
        }

        OnRightChangeShip(newShipInfo);
        isAnim_ = true;
        int index = warShipInfos_.IndexOf(rightShipInfo_);
        SetRightShipPoint(index, warShipInfos_.Count);

        // Same first-selection shortcut as in OnRightPre: no tween and no old model to destroy.
        if(isFirst_) {
            OnDisappearRightShip();
            OnRightAnimFinish();
            return;
        }
		StartCoroutine(RightPlayReplaceAction());
	}

    /// <summary>
    /// Grows the current model to startScale_ times the base scale. On completion the model is
    /// swapped, and after the same wait the current model is set to that enlarged scale and tweened
    /// back to the base scale with the ease type, ending in OnLeftAnimFinish.
    /// </summary>
    private IEnumerator LeftPlayReplaceAction() {
        Vector3 startScaleVec = leftShip_.GetScale();
        startScaleVec *= startScale_;
        //magnified the animation tween
        HOTween.To( leftShip_.GetShipModel(), playScaleSpeed_,
            new TweenParms().Prop("localScale", startScaleVec).OnComplete(OnDisappearLeftShip)).Play();

        //waitting for the animation playing 
        yield return new WaitForSeconds(playScaleSpeed_);

        //narrow the animation tween
        leftShip_.GetShipModel().localScale = startScaleVec;
	    // This second tween depends on the swap having happened, because OnDisappearLeftShip
	    // attaches the new model at zero scale and the line above sets it to the enlarged scale
	    // first.
	    HOTween.To( leftShip_.GetShipModel(), playScaleSpeed_,
            new TweenParms().Prop("localScale", leftShip_.GetScale()).OnComplete(OnLeftAnimFinish).Ease(scaleEaseType_)).Play();
    }

    /// <summary>
    /// Builds the new left model from the current info and config, destroys the old one and
    /// attaches the new one at zero scale, so it stays hidden until the shrink stage sets its size.
    /// </summary>
    private void OnDisappearLeftShip() {
        ShipBehaviour leftTemptShip = ShipFactory.GetInstance().BuildShip(leftShipInfo_, badgeId_, leftLevelConfig_.GetLevel(), 0);
        leftShip_.DestroyShip();
        leftShip_.SetShipBehaviour(leftTemptShip.gameObject);
        leftTemptShip.transform.localScale = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// If a receiving ship is chosen, switches to the preview layout. During an inherit it restores
    /// the plain left stats and hands over to the right tween while isAnim_ stays set; otherwise it
    /// refreshes both panels and ends the animation.
    /// </summary>
    private void OnLeftAnimFinish() {
        if(!(rightStartObj.active)) {
            rightStartObj.SetActive(false);
            rightBefInheritObj.SetActive(true);
            rightFinishInheritObj.SetActive(false);
            rightShipInfoObj.SetActive(true);

            leftChangePropView.gameObject.SetActive(true);
            leftPropView.gameObject.SetActive(false);
        }

        // The left ship now holds its reset config, so the plain view shows its new stats instead
        // of a comparison.
        if(isInherit_) {
            leftChangePropView.gameObject.SetActive(false);
            leftPropView.gameObject.SetActive(true);

            StartCoroutine(RightPlayReplaceAction());
            return;
        }
        SetLeftShipDetail();
        SetRightShipDetail();
        isAnim_ = false;
    }


    /// <summary>
    /// Right-side copy of LeftPlayReplaceAction: grow, swap in OnDisappearRightShip, then shrink
    /// back to the base scale and finish in OnRightAnimFinish.
    /// </summary>
    private IEnumerator RightPlayReplaceAction() {
        Vector3 startScaleVec = rightShip_.GetScale();
        startScaleVec *= startScale_;
        //magnified the animation tween
        HOTween.To( rightShip_.GetShipModel(), playScaleSpeed_,
            new TweenParms().Prop("localScale", startScaleVec).OnComplete(OnDisappearRightShip)).Play();
        //waitting for the animation playing 
        
        yield return  new WaitForSeconds(playScaleSpeed_);

        //narrow the animation tween
        rightShip_.GetShipModel().localScale = startScaleVec;
        HOTween.To( rightShip_.GetShipModel(), playScaleSpeed_,
            new TweenParms().Prop("localScale", rightShip_.GetScale()).OnComplete(OnRightAnimFinish).Ease(scaleEaseType_)).Play();
    }

    /// <summary>
    /// Shows the info block and builds the right model. On the first call there is no previous
    /// model to destroy and no zero scale is applied, so the ship appears at once without a tween;
    /// later calls hide the new model at zero scale for the shrink stage.
    /// </summary>
    private void OnDisappearRightShip() {
        //first time  and second time is different with first time
        rightShipInfoObj.SetActive(true);

        ShipBehaviour disappearShip = ShipFactory.GetInstance().BuildShip(rightShipInfo_, badgeId_, rightLevelConfig_.GetLevel(), 0 );
        if(!isFirst_) {
            rightShip_.DestroyShip();
        }

        rightShip_.SetShipBehaviour(disappearShip.gameObject);
        if(!isFirst_) {
            disappearShip.transform.localScale = new Vector3(0, 0, 0);
        }
        isFirst_ = false;
    }

    /// <summary>
    /// After an inherit it shows the finished layout and clears isInherit_; after a normal
    /// selection it shows the preview layout with the left comparison view. Both panels are then
    /// refreshed to match the layout that is now showing, and input is unblocked.
    /// </summary>
    private void OnRightAnimFinish() {
        if(isInherit_) {
            rightStartObj.SetActive(false);
            rightBefInheritObj.SetActive(false);
            rightFinishInheritObj.SetActive(true);
            isInherit_ = false;
        } else {
            rightStartObj.SetActive(false);
            rightBefInheritObj.SetActive(true);
            rightFinishInheritObj.SetActive(false);

            leftChangePropView.gameObject.SetActive(true);
            leftPropView.gameObject.SetActive(false);
        }

        SetLeftShipDetail();
        SetRightShipDetail();
        isAnim_ = false;
    }

    /// <summary>
    /// Applies a new left selection: the config is reloaded only for war ships, the carpenter id
    /// follows the selection, and the clasp is shown when this is the player's selected ship.
    /// </summary>
    private void OnLeftChangeShip(WarShipInfo newShipInfo) {
        leftShipInfo_ = newShipInfo;
		if (leftShipInfo_.IsWarShip())
		{
			leftLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(leftShipInfo_);
		}
        WarShipManager.GetInstance().SetCarpenterShipId(leftShipInfo_);

        if (leftShipInfo_.GetId() == WarShipManager.GetInstance().GetSelectedShipInfo().GetId())
        {
            leftClaspSprite.SetActive(true);
        }
        else
        {
            leftClaspSprite.SetActive(false);
        }
    }

    /// <summary>
    /// Right-side counterpart without a carpenter update; the clasp again marks the player's
    /// selected ship.
    /// </summary>
    private void OnRightChangeShip(WarShipInfo newShipInfo) {
        rightShipInfo_ = newShipInfo;
		if (rightShipInfo_.IsWarShip())
		{
			rightLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(rightShipInfo_);
		}
        if (rightShipInfo_.GetId() == WarShipManager.GetInstance().GetSelectedShipInfo().GetId())
        {
            rightClaspSprite.SetActive(true);
        }
        else
        {
           rightClaspSprite.SetActive(false);
        }
    }

    /// <summary>
    /// Walks forward with wraparound and returns the first ship whose index differs from comShip's,
    /// or curShip after a full lap. Example with 4 ships, cur at 1 and com at 2: index 2 is skipped
    /// and ship 3 is returned.
    /// </summary>
    private WarShipInfo GetNextShipInfo(WarShipInfo curShip,  WarShipInfo comShip) {
        int index = warShipInfos_.IndexOf(curShip);
        int comShipIndex = warShipInfos_.IndexOf(comShip);
        // With 2 ships, right at 1 and left at 0: index 2 wraps to 0 and is skipped, then index 1
        // returns the right ship itself, which the caller treats as no change.
        for (int i = 0; i < warShipInfos_.Count; i++)
        {
            index++;
            if (index >= warShipInfos_.Count)
            {
                index = index - warShipInfos_.Count;
            }
            if (index != comShipIndex )
            {
                WarShipInfo newShipInfo = warShipInfos_[index];
                return newShipInfo;
            }
        }
        // Reached only when every index equals comShipIndex, i.e. a one-ship list.
        return curShip;
    }

    /// <summary>
    /// Backward version of GetNextShipInfo. Example with 4 ships, cur at 0 and com at 3: -1 wraps
    /// to 3 and is skipped, so ship 2 is returned.
    /// </summary>
    private WarShipInfo GetPreShipInfo(WarShipInfo curShip, WarShipInfo comShip)
    {
        int index = warShipInfos_.IndexOf(curShip);
        int comShipIndex = warShipInfos_.IndexOf(comShip);
        for (int i = 0; i < warShipInfos_.Count; i++)
        {
            index--;
            if (index < 0 )
            {
                index = warShipInfos_.Count + index;
            }
            if (index != comShipIndex)
            {
                WarShipInfo newShipInfo = warShipInfos_[index];
                return newShipInfo;
            }
        }
        return curShip;
    }

    /// <summary>
    /// Builds one dot per ship, with the current one coloured; a curIndex of -1 or out of range
    /// leaves every dot plain. Example: total 3 and curIndex 0 gives "[colour].[-]..".
    /// </summary>
    public void SetLeftShipPoint(int curIndex, int total)
    {
        string pointStr = string.Empty;
        for (int i = 0; i < total; i++)
        {
            if (curIndex == i)
            {
                pointStr += string.Format(POINT_SELECT_FORMAT, NGUITools.EncodeColor(leftShipSelectColor));
            }
            else
            {
                pointStr += ".";
            }
        }
        leftShipPointLabel.text = pointStr;
    }

    /// <summary>
    /// Same as SetLeftShipPoint, for the right label and colour.
    /// </summary>
    public void SetRightShipPoint(int curIndex, int total)
    {
        string pointStr = string.Empty;
        for (int i = 0; i < total; i++)
        {
            if (curIndex == i)
            {
                pointStr += string.Format(POINT_SELECT_FORMAT, NGUITools.EncodeColor(rightShipSelectColor));
            }
            else
            {
                pointStr += ".";
            }
        }
        rightShipPointLabel.text = pointStr;
    }

    /// <summary>
    /// Reloads the list after a manager refresh and re-resolves both ships by their old positions,
    /// so it relies on the new list keeping the same order and enough entries; the configs are
    /// reloaded to match.
    /// </summary>
    private void RefreshData()
    {
        if (warShipInfos_ == null)
        {
            return;
        }
        // The index is taken before warShipInfos_ is replaced, because afterwards IndexOf would
        // search the new list.
        int leftShipInfoIndex = warShipInfos_.IndexOf(leftShipInfo_);

        if (rightShipInfo_ == null)
        {
            warShipInfos_ = WarShipManager.GetInstance().GetWarShipInfo();
            leftShipInfo_ = warShipInfos_[leftShipInfoIndex];
            leftLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(leftShipInfo_);
        }
        else
        {
            int rightShipInfoInfoIndex = warShipInfos_.IndexOf(rightShipInfo_);

            warShipInfos_ = WarShipManager.GetInstance().GetWarShipInfo();
            leftShipInfo_ = warShipInfos_[leftShipInfoIndex];
            leftLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(leftShipInfo_);
            rightShipInfo_ = warShipInfos_[rightShipInfoInfoIndex];
            rightLevelConfig_ = WarShipManager.GetInstance().GetShipLevelConfig(rightShipInfo_);
        }
    }

    /// <summary>
    /// Only the global refresh listener is removed here; the tab listeners are registered on root_
    /// in Awake.
    /// </summary>
    private void OnDestroy()
    {
        // Remove the event listeners
        EventNotificationCenter.GetInstance().RemoveListener("WarShipManager_Refresh_Event", RefreshData);
    }

}
