/*
 * Lets the player preview a sail logo and color on the selected ship suit and then send that
 * choice to the server. NextFrame loads the available ships and the selected ship, builds the logo
 * tiles with RefreshLogos and places the ship model in the shared ship area's center. Two tiles
 * are tracked: selectLogoContent_ is the previewed tile and useLogoContent_ is the tile applied to
 * the ship. logoId_ and logoColor_ hold the preview, and OnUse sends them. isAnim_ blocks tab
 * switching and closing until the ship replace animation ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[RequireComponent(typeof(TabItemController))]
public class WarshipLogoPanel : MonoBehaviour {
	public UIDraggablePanel dragPanel;
	public UIGrid container;
	public SailPaletteController palette;
	/// <summary>
	/// Gear rotation in degrees per unit of horizontal drag-panel movement.
	/// </summary>
	public float disToRotAngle;
	public LanguageWarshipTextPair equipBtnLabel_;
	public GameObject equipBtnObj;

	public GameObject preLogoItem;
	public GameObject preDetailPanel;
	public GameObject preBuyPanel;
	
	public GameObject preColorUseFlag;
	public LanguageWarshipTextPair nameTxt;
	public GameObject selectedObj;
	
	public Transform[] gears;

	public int finalDepth = -473;
	public float moveTime = 0.5f;
	
	
	
	private UIShipArea shipArea_;
	private ShipTabsPanel shipTabsPanel_;
	
	private TabItemController root_;
	private List<WarshipLogoContent> logoList_ = new List<WarshipLogoContent>();
	private WarshipLogoContent selectLogoContent_; 
	private WarshipLogoContent useLogoContent_; 
	
	private WarShipInfo curShipInfo_;
	/// <summary>
	/// The marker instance under the chosen color button. It is destroyed and rebuilt whenever the
	/// color changes.
	/// </summary>
	private GameObject selectColorFlag_;
	private int logoColor_;
	
	private Vector3 lastDragPanelPos_;
	private List<WarShipInfo> candidates_;
	private bool isAnim_;
	private ShipBehaviour shipBeh_;
	private int logoId_;
	
	void Awake() {
		root_ = gameObject.GetComponent<TabItemController>();
		equipBtnLabel_.Refresh();
		root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
		root_.AddEventListener("InActiveTab", InActive, GetInstanceID().ToString());
		root_.AddEventListener("preChangeTab", PreSwitchTab, GetInstanceID().ToString());
		root_.SetCloseFun(OnClose);		
		nameTxt.SetNull();

		// Removed again in OnDestroy.
		EventNotificationCenter.GetInstance().AddListener("WarShipManager_Refresh_Event", RefreshData);
	}
	


	void InActive(GameObject go) {
		if (shipArea_ != null) {
			shipArea_.DestroyShips();
		}
	}
	
	void PreSwitchTab(GameObject go) {
		if (isAnim_) {
			root_.SetPermiteSwitch(false);
		} else {
			root_.SetPermiteSwitch(true);
		}
	}
	
	
	bool OnClose() {
		if (isAnim_) {
			return false;
		}
		return true;
	}
	
	void OnNext(GameObject go) {
		WarShipInfo warshipInfo = GetNextShipInfo(curShipInfo_);
		
		Debug.Log("call onNext " + warshipInfo.GetId());
		
		OnChangeShip(warshipInfo);
		isAnim_ = true;
	}
	
	void OnPre(GameObject go) {
		WarShipInfo warshipInfo = GetPreShipInfo(curShipInfo_);
		
		Debug.Log("call OnPre " + warshipInfo.GetId());
		
		OnChangeShip(warshipInfo);
		isAnim_ = true;
	}
	
	void OnChangeShip(WarShipInfo newShipInfo) {
		curShipInfo_ = newShipInfo;
		

		SetName(curShipInfo_);
		selectedObj.active = WarShipManager.GetInstance().IsEquiped(curShipInfo_);
		
		logoId_ = curShipInfo_.GetLogoId();
		logoColor_ = curShipInfo_.GetLogoColor();
		
		
		
		// Moves both markers to the tile whose id matches the ship's logo. The default tile
		// reports 0, so a ship with logo 0 lands there. If no tile matches, the previous markers
		// stay.
		foreach (WarshipLogoContent wlc in logoList_) {
			if (wlc.GetId() == logoId_) {
				selectLogoContent_.SelectItem(false);
				useLogoContent_.UseItem(false);
				selectLogoContent_ = wlc;
				useLogoContent_ = selectLogoContent_;
				selectLogoContent_.UseItem(true);
			}
		}
		
		
		InitColor();
		
		
		// OnDisappearLastShip swaps in the new model midway, OnPageAnimFinish clears isAnim_, and
		// the logo list always scrolls to the used tile.
		shipArea_.PlayReplaceAction(OnDisappearLastShip, OnPageAnimFinish);
		StartCoroutine(MoveToCurrent(true));
	}

	void InitColor() {
		IdContainer idContainer = palette.GetColorContainer(logoColor_);
		
		if (selectColorFlag_) {
			Destroy(selectColorFlag_);
		}
		
		selectColorFlag_ = HTUtility.BuildPrefab(preColorUseFlag, idContainer.transform);
	}
	
	void OnDisappearLastShip() {
		// The new ship's model is built before the old center one is destroyed, and it starts at
		// zero scale.
		shipBeh_ = ShipFactory.GetInstance().BuildShip(curShipInfo_, 0, 0, 0);
		shipArea_.GetCenterShip().DestroyShip();
		
		shipArea_.SetCenterShip(shipBeh_.gameObject);
		shipBeh_.transform.localScale = new Vector3(0, 0, 0);
	}
	
	void OnPageAnimFinish() {
		isAnim_ = false;
		int index = candidates_.IndexOf(curShipInfo_);
		
		shipTabsPanel_.SetCurShipPoint(index, candidates_.Count);
	}
	
	/// <summary>
	/// candidates_ and curShipInfo_ must be set before RefreshLogos, which reads the ship's logo
	/// id. Setting candidates_ here also lets RefreshData start acting.
	/// </summary>
	void NextFrame(GameObject go) {
		shipTabsPanel_ = (ShipTabsPanel)root_.GetComponent();
		shipArea_ = shipTabsPanel_.shipArea;
		shipArea_.gameObject.SetActive(true);
		shipArea_.InitForShow();
		shipTabsPanel_.ActiveMasks(false);
		candidates_ = WarShipManager.GetInstance().GetAvailShipInfo();
		
		curShipInfo_ = WarShipManager.GetInstance().GetSelectedShipInfo();
		
		RefreshLogos();
		
		shipBeh_ = ShipFactory.GetInstance().BuildShip(curShipInfo_, 0, 0, 0);
		shipArea_.gameObject.SetActive(true);
		shipArea_.SetCenterShip(shipBeh_.gameObject);
		
		
		
		
		SetName(curShipInfo_);
		selectedObj.active = WarShipManager.GetInstance().IsEquiped(curShipInfo_);
		
		
		logoId_ = curShipInfo_.GetLogoId();
		logoColor_ = curShipInfo_.GetLogoColor();
		
		InitColor();
		
		UIEventListener.Get(equipBtnObj).onClick = OnUse;
		

		
		int index = candidates_.IndexOf(curShipInfo_);
		shipTabsPanel_.SetCurShipPoint(index, candidates_.Count);
	}

	void OnDestroy() {
		EventNotificationCenter.GetInstance().RemoveListener("WarShipManager_Refresh_Event", RefreshData);
	}

	void RefreshData() {
		// Does nothing until NextFrame has loaded the list. Otherwise it re-points curShipInfo_ at
		// the matching instance in the new list, matched by hash id.
		if (candidates_ == null) {
			return;
		}

		candidates_ = WarShipManager.GetInstance().GetAvailShipInfo();
		foreach (WarShipInfo warshipInfo in candidates_) {
			if (warshipInfo.GetHashId() == curShipInfo_.GetHashId()) {
				curShipInfo_ = warshipInfo;
				break;
			}
		}
	}
	
	/// <summary>
	/// Sends the previewed logo and color for the current suit. Local data changes only in
	/// OnUseSuccess.
	/// </summary>
	void OnUse(GameObject useObj) {
		SocketNetCommand command = new SocketNetCommand(this, 21706, new CSharpCallbackFun(OnUseSuccess));
		command.AddField("sailLogo", logoId_);
		command.AddField("color", logoColor_);
		command.AddField("suitId", curShipInfo_.GetId());
		SocketManager.GetInstance().Send(command);
	}
	
	void OnUseSuccess(MiniJson.JsonValue json) {
		curShipInfo_.UseLogo(logoId_, logoColor_);
		
		useLogoContent_.UseItem(false);
		useLogoContent_ = selectLogoContent_;
		useLogoContent_.UseItem(true);
		WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_suit_confirm_use"));

	}
	

	void RefreshLogos() {
		selectLogoContent_ = null;

		foreach (WarshipLogoContent wlc in logoList_) {
			// Destroy is deferred to the end of the frame, so DestroyImmediate removes the old
			// tiles before the grid is rebuilt and repositioned.
			DestroyImmediate(wlc.gameObject);
		}
		logoList_.Clear();

		SailPartType[] sailArray = SailFactory.GetInstance().GetLogoParts();
		// Logo parts are indexed by id. Configs with no matching part are skipped below.
		Dictionary<int, SailPartType> partDictionary = new Dictionary<int, SailPartType>();

		foreach (SailPartType spt in sailArray) {
			partDictionary[spt.id_] = spt;
		}
		
		
		// The blank default tile always comes first and stands for logo 0.
		WarshipLogoContent defaultWlc = WarshipLogoContent.CreateDefault(preLogoItem, container.gameObject);
		logoList_.Add(defaultWlc);
		UIEventListener.Get(defaultWlc.gameObject).onClick = SelectLogoContent;


		RequireConfig[] rcArray = SuitManager.GetInstance().GetSailLogoConfigArray();
		
		// Tiles follow RequireConfig's own sort order.
		System.Array.Sort(rcArray);
		
		foreach (RequireConfig rc in rcArray) {
			if (! partDictionary.ContainsKey(rc.id_)) {
				continue;
			}
			
			SailPartType spt = partDictionary[rc.id_];
			
			WarshipLogoContent wlc = WarshipLogoContent.Create(preLogoItem, container.gameObject, spt, rc);
			
			logoList_.Add(wlc);
			UIEventListener.Get(wlc.gameObject).onClick = SelectLogoContent;
			
			if (rc.id_ == curShipInfo_.GetLogoId()) {
				selectLogoContent_ = wlc;
				useLogoContent_ = wlc;
				useLogoContent_.UseItem(true);
			}
		}



		container.Reposition();

		// If no configured logo matched the ship, the default tile becomes both selected and used.
		if (selectLogoContent_ == null) {
			selectLogoContent_ = defaultWlc;
			useLogoContent_ = defaultWlc;
			useLogoContent_.UseItem(true);
		}

		InitColor();
		
		StartCoroutine(MoveToCurrent(false));
	}


		

	
	/// <summary>
	/// A locked tile is never selected. If it cannot be bought it opens the detail panel; otherwise
	/// it opens the buy panel, which unlocks the tile through SuccessBuy. A usable tile only
	/// changes the preview: logoId_ becomes its id (0 for default) and the ship is redrawn with the
	/// current color.
	/// </summary>
	void SelectLogoContent(GameObject go) {
		WarshipLogoContent wlc = go.GetComponent<WarshipLogoContent>();
		
		if (! wlc.IsPermitUse()) {
			if (! wlc.IsPermitBuy()) {
				SailLogoDetailController detailPanel = SailLogoDetailController.Create(preDetailPanel, wlc.GetLogoConfig(), wlc.GetLogoPartType());
				detailPanel.SetFinalDepth(finalDepth);
			} else {
				SailLogoItemBuyPanel controller = SailLogoItemBuyPanel.Create(preBuyPanel, wlc.GetLogoConfig(), wlc.GetLogoPartType(), new CSharpCallbackFun(wlc.SuccessBuy));
				controller.SetFinalDepth(finalDepth);

			}
			return;
		}
		
		selectLogoContent_.SelectItem(false);
		selectLogoContent_ = wlc;
		selectLogoContent_.SelectItem(true);

		if (selectLogoContent_.GetLogoConfig() != null) {
			logoId_ = selectLogoContent_.GetLogoConfig().id_;
		} else {
			logoId_ = 0;
		}

		ShipFactory.GetInstance().UpdateShipLook(shipBeh_, curShipInfo_,logoId_,logoColor_, 0, 0);
	}
	
	IEnumerator MoveToCurrent(bool isBack) {
		// Yielding waits until the next frame before the used tile's position is read.
		yield return 2;

		// It always scrolls after a ship change. On the first build it scrolls only for logo ids
		// above 5. Negating the tile's x moves that tile to the panel origin.
		if (isBack || logoId_ > 5) {
			float destPosX = -useLogoContent_.transform.localPosition.x;
			
			Holoville.HOTween.HOTween.To(dragPanel, moveTime, 
			                             new Holoville.HOTween.TweenParms().Prop("Move", new Vector3(destPosX, 0, 0))).Play();
		}
		
	}

	void OnSelectColor(GameObject colorBtnObject) {
		IdContainer idContainer = colorBtnObject.GetComponent<IdContainer>();
		
		// Picking the already active color is a no-op.
		if (logoColor_ == idContainer.id) {
			return;
		}
		
		logoColor_ = idContainer.id;
		Destroy(selectColorFlag_);
		
		selectColorFlag_ = HTUtility.BuildPrefab(preColorUseFlag, idContainer.transform);
		
		ShipFactory.GetInstance().UpdateShipLook(shipBeh_, curShipInfo_, logoId_, logoColor_, 0, 0);
	}
	
	void Update()
	{
		// Example: if the panel moves 20 units on x with disToRotAngle 1.5, each gear turns 30
		// degrees. lastDragPanelPos_ starts at zero, so the first frame's delta is the panel's
		// full position.
		Vector3 changePos = dragPanel.transform.localPosition - lastDragPanelPos_;
		lastDragPanelPos_ = dragPanel.transform.localPosition;
		
		foreach (Transform gear in gears)
		{
			Vector3 rot = gear.localEulerAngles;
			rot.z += changePos.x * disToRotAngle;
			
			gear.localEulerAngles = rot;
		}
	}
	
	WarShipInfo GetNextShipInfo(WarShipInfo warshipInfo) {
		int index = candidates_.IndexOf(warshipInfo);
		// Same wrapping as the cloth panel. With 3 ships, index 2 goes to 0.
		index = (index + 1) % candidates_.Count;
		WarShipInfo curShipInfo = candidates_[index];
		return curShipInfo;
	}
	
	WarShipInfo GetPreShipInfo(WarShipInfo warshipInfo) {
		int index = candidates_.IndexOf(warshipInfo);
		index--;
		// Index 0 becomes -1 and then Count - 1.
		if (index < 0) {
			index = candidates_.Count + index;
			Debug.Log ("cur index is " + index);
		}
		
		WarShipInfo curShipInfo = candidates_[index];
		return curShipInfo;
	}

	void SetName(WarShipInfo warshipInfo) {
		// Ids below 100 show only the suit name. Other ids fill the name and the ship's level into
		// the label.
		if (warshipInfo.GetId() < 100) {
			nameTxt.Replace(LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(curShipInfo_.GetId())));


		} else{
            nameTxt.Refresh(LanguageManager.GetInstance().GetText(GlobalConfig.GetSuitName(curShipInfo_.GetId())), warshipInfo.GetLevel().ToString());
        }
	}

}
